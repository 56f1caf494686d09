// Stand-in for the game's server: sharing, invitations and the card pack. A share is recorded
// (today's share target counts it); inviting friends fills the invitation screen's coupons, each
// ready once enough friends entered this player's code (data/share_coupons.json: couponId, name,
// rewardType, var1 = friends needed, info, diamonds); a ready coupon goes to the card pack, where
// claiming it gives its diamonds. The scan screen posts the download address's query
// ("code=XXXX") to the invitation-code route (Accounts.cs): the code is taken from it. The home
// carousel (Home.cs) lists the banner of the external offer page.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A coupon in an account's card pack.</summary>
        public class CardCoupon
        {
            public string CouponUserId;
            public int CouponId;
            public long CreateDate;
            /// <summary>When it was claimed, 0 while not.</summary>
            public long ReceiveDate;
        }

        /// <summary>The home banner that opens the external offer page (ShanhuUI).</summary>
        public const int OfferBannerId = 9;

        /// <summary>The daily target a share counts for (DailyAwards id).</summary>
        public const int DailyShare = 2;

        /// <summary>userId → the coupons of the card pack, in the order they came.</summary>
        readonly Dictionary<string, List<CardCoupon>> cardPacks = new Dictionary<string, List<CardCoupon>>();
        /// <summary>userId → shares reported.</summary>
        readonly Dictionary<string, int> shares = new Dictionary<string, int>();
        int nextCouponUser;

        partial void RegisterShareRoutes()
        {
            Route("/app/user/shareInfo", ShareInfo);
            Route("/app/coupon/findUserPopularizeNumById", FindUserPopularizeNum);
            Route("/app/coupon/receivePopularizeNumSrc", ReceivePopularizeNumSrc);
            Route("/app/coupon/getCouponUser", GetCouponUser);
            Route("/app/coupon/receiveCouponUser", ReceiveCouponUser);
        }

        // ---- for tests and the other parts of the stand-in ----

        /// <summary>How many friends entered the account's invitation code.</summary>
        public int InvitedCount(Account a)
        {
            lock (gate)
            {
                int n = 0;
                foreach (Account o in accounts.Values)
                    if (o.InvitedBy == a.UserId) n++;
                return n;
            }
        }

        /// <summary>The shares the account reported.</summary>
        public int SharesOf(Account a)
        {
            lock (gate) return shares.TryGetValue(a.UserId, out int n) ? n : 0;
        }

        /// <summary>The account's card pack.</summary>
        public List<CardCoupon> CardPackOf(Account a)
        {
            lock (gate)
            {
                if (!cardPacks.TryGetValue(a.UserId, out List<CardCoupon> pack)) cardPacks[a.UserId] = pack = new List<CardCoupon>();
                return pack;
            }
        }

        /// <summary>Puts a coupon of share_coupons.json into the card pack.</summary>
        public CardCoupon AddCardCoupon(Account a, int couponId)
        {
            lock (gate)
            {
                CardCoupon c = new CardCoupon { CouponUserId = "CU" + (++nextCouponUser), CouponId = couponId, CreateDate = NowMs() };
                CardPackOf(a).Add(c);
                return c;
            }
        }

        // ---- routes ----

        /// <summary>The code a popularizeNum names: 扫码 posts the query of the download address,
        /// "a=1&amp;code=XXXX", which names "XXXX"; a plain code is itself.</summary>
        static string InvitationCode(string num)
        {
            if (num.IndexOf('=') < 0) return num;
            string code = "";
            foreach (string pair in num.Split('&'))
            {
                string[] kv = pair.Split('=');
                if (kv.Length == 2 && kv[0].Trim() == "code") code = Uri.UnescapeDataString(kv[1]);
            }
            return code;
        }

        JsonData ShareCoupon(int couponId)
        {
            JsonData list = Data("share_coupons.json");
            for (int i = 0; i < list.Count; i++)
                if ((int)list[i]["couponId"] == couponId) return list[i];
            return null;
        }

        /// <summary>{} → status: a share went out; today's share target counts it.</summary>
        JsonData ShareInfo(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                shares.TryGetValue(a.UserId, out int n);
                shares[a.UserId] = n + 1;
                AddDailyProgress(a, DailyShare, 1);
                return Status("success");
            });
        }

        /// <summary>{couponIds:"1,2,..."} → {installation:{var}, popularizeNum (this player's code),
        /// number (friends invited), coupons:[{couponId, name, rewardType, var1, info
        /// [, couponUserId once taken]}]}.</summary>
        JsonData FindUserPopularizeNum(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData coupons = EmptyList();
                foreach (string id in req.Str("couponIds").Split(','))
                {
                    if (!int.TryParse(id.Trim(), out int couponId)) continue;
                    JsonData c = ShareCoupon(couponId);
                    if (c == null) continue;
                    JsonData item = new JsonData();
                    foreach (string key in new[] { "couponId", "name", "rewardType", "var1", "info" }) item[key] = c[key];
                    foreach (CardCoupon owned in CardPackOf(a))
                        if (owned.CouponId == couponId) item["couponUserId"] = owned.CouponUserId;
                    coupons.Add(item);
                }
                JsonData installation = new JsonData();
                installation["var"] = "";
                JsonData reply = Success("installation", installation);
                reply["popularizeNum"] = a.InviteCode;
                reply["number"] = InvitedCount(a);
                reply["coupons"] = coupons;
                return reply;
            });
        }

        /// <summary>{couponId} → status: a coupon whose friends are all invited goes to the card
        /// pack, once (had_receive after); not_enough while fewer friends came.</summary>
        JsonData ReceivePopularizeNumSrc(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int couponId = Int(req, "couponId", 0);
                JsonData c = ShareCoupon(couponId);
                if (c == null) return Status("param_error");
                foreach (CardCoupon owned in CardPackOf(a))
                    if (owned.CouponId == couponId) return Status("had_receive");
                if (InvitedCount(a) < (int)c["var1"]) return Status("not_enough");
                AddCardCoupon(a, couponId);
                return Status("success");
            });
        }

        /// <summary>{} → {couponUsers:[{couponUserId, couponId, name, rewardType, info
        /// [, receiveDate once claimed]}]}, the card pack.</summary>
        JsonData GetCouponUser(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (CardCoupon owned in CardPackOf(a))
                {
                    JsonData c = ShareCoupon(owned.CouponId);
                    JsonData item = new JsonData();
                    item["couponUserId"] = owned.CouponUserId;
                    item["couponId"] = owned.CouponId.ToString();
                    item["name"] = c != null ? c["name"] : "";
                    item["rewardType"] = c != null ? c["rewardType"] : "ticket";
                    item["info"] = c != null ? c["info"] : "";
                    if (owned.ReceiveDate > 0) item["receiveDate"] = owned.ReceiveDate;
                    list.Add(item);
                }
                JsonData installation = new JsonData();
                installation["var"] = "";
                JsonData reply = Success("installation", installation);
                reply["couponUsers"] = list;
                return reply;
            });
        }

        /// <summary>{couponUserId} → {status, receiveInfo}: claims a card-pack coupon once, giving
        /// its diamonds.</summary>
        JsonData ReceiveCouponUser(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                CardCoupon owned = CardPackOf(a).Find(c => c.CouponUserId == req.Str("couponUserId"));
                if (owned == null) return Status("param_error");
                if (owned.ReceiveDate > 0) return Status("had_receive");
                JsonData c = ShareCoupon(owned.CouponId);
                int diamonds = c != null && c.ContainsKey("diamonds") ? (int)c["diamonds"] : 0;
                owned.ReceiveDate = NowMs();
                AddDiamonds(a, diamonds);
                return Success("receiveInfo", diamonds > 0 ? "领取成功，钻石+" + diamonds : "领取成功");
            });
        }
    }
}
