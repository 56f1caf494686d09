// Stand-in for the game's server: accounts and logins (/app/login/...). A guest or a third-party
// identity gets an account at its first login; a phone account is registered with a password and a
// verification code. Tokens are handed out at login and name the account in later requests. The
// verification code is not sent anywhere: it is printed to the console (and CodeFor gives it).
// Also the code screen's route /app/coupon/receivePopularizeNum: another player's invitation code
// or a redemption code of RedeemCodes.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;

namespace GameServer
{
    public class Account
    {
        public string UserId;
        public string Name;
        public string IconPath = "";
        public string UnionCode;
        public string LoginType;
        public string Phone = "";
        public string Password = "";
        /// <summary>The 8-character code this player invites friends with.</summary>
        public string InviteCode;
        /// <summary>The account whose invitation code this one entered, or null.</summary>
        public string InvitedBy;
        /// <summary>Redemption codes this account has used.</summary>
        public readonly HashSet<string> Redeemed = new HashSet<string>();
        /// <summary>"loginType:unionid" of every identity that logs into this account.</summary>
        public readonly List<string> Identities = new List<string>();

        public JsonData ToJson()
        {
            JsonData u = new JsonData();
            u["userId"] = UserId;
            u["name"] = Name;
            u["iconPath"] = IconPath;
            u["unionCode"] = UnionCode;
            u["loginType"] = LoginType;
            u["phone"] = Phone;
            return u;
        }
    }

    public partial class Server
    {
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        int nextUser = 100000;
        int nextToken;

        /// <summary>Verification codes: how long one stays good, the wait before the next (ms).</summary>
        public const long CodeLifeMs = 10 * 60 * 1000;
        public const long CodeIntervalMs = 60 * 1000;

        /// <summary>Redemption codes (9 or 10 characters) and the diamonds each gives, once per account.</summary>
        public static readonly Dictionary<string, int> RedeemCodes = new Dictionary<string, int>
        {
            { "SUDOKU2024", 50 },
            { "WELCOME01", 20 },
        };

        /// <summary>Diamonds for entering a friend's invitation code, within InviteDays of registering.</summary>
        public const int InviteReward = 10;
        public const int InviteDays = 7;

        class VerifyCode
        {
            public string Code;
            public long Sent;
        }

        /// <summary>"auth:phone" (register, bind) or "reset:phone" (password reset) → the code last sent.</summary>
        readonly Dictionary<string, VerifyCode> codes = new Dictionary<string, VerifyCode>();
        readonly Random codeRandom = new Random();

        void RegisterAccountRoutes()
        {
            Route("/app/login/login", Login);
            Route("/app/login/verifyToken", VerifyToken);
            Route("/app/login/logout", Logout);
            Route("/app/login/getAuth", req => SendCode(req, false));
            Route("/app/login/getAuthentication", req => SendCode(req, true));
            Route("/app/login/register", Register);
            Route("/app/login/updateUserIsp", UpdateUserIsp);
            Route("/app/login/bindAccount", BindAccount);
            Route("/app/login/unbindAccount", UnbindAccount);
            Route("/app/coupon/receivePopularizeNum", ReceivePopularizeNum);
        }

        // ---- for tests ----

        /// <summary>The verification code last sent to the phone number, or null.</summary>
        public string CodeFor(string phone)
        {
            lock (gate)
            {
                codes.TryGetValue("auth:" + phone, out VerifyCode a);
                codes.TryGetValue("reset:" + phone, out VerifyCode r);
                VerifyCode c = a == null || (r != null && r.Sent >= a.Sent) ? r : a;
                return c == null ? null : c.Code;
            }
        }

        /// <summary>The account of a login identity ("yk:device", "phone:138..."), or null.</summary>
        public Account AccountOf(string identity)
        {
            lock (gate) return FindIdentity(identity);
        }

        /// <summary>Ends every login, as the tokens' expiry would: the next request answers tokenexpire.</summary>
        public void ExpireLogins()
        {
            lock (gate) tokens.Clear();
        }

        Account FindIdentity(string identity)
        {
            foreach (Account a in accounts.Values)
                if (a.Identities.Contains(identity)) return a;
            return null;
        }

        Account NewAccount(string loginType, string name)
        {
            Account a = new Account { UserId = (++nextUser).ToString(), LoginType = loginType };
            a.UnionCode = "U" + a.UserId;
            a.Name = string.IsNullOrEmpty(name) ? "数独玩家" + a.UserId : name;
            a.InviteCode = "YQ" + a.UserId;
            accounts[a.UserId] = a;
            return a;
        }

        /// <summary>The account the request's token names, or null.</summary>
        Account Caller(Request req)
        {
            return tokens.TryGetValue(req.Token, out string id) && accounts.TryGetValue(id, out Account a) ? a : null;
        }

        JsonData LoginReply(Account a)
        {
            string token = "token" + (++nextToken) + "_" + a.UserId;
            tokens[token] = a.UserId;
            JsonData reply = Success("token", token);
            reply["user"] = a.ToJson();
            reply["user"]["guideType"] = HomeStateOf(a).GuideType;
            return reply;
        }

        /// <summary>Guest ("yk") and platform logins make the account at the first login; a phone
        /// or test account logs in with its password.</summary>
        JsonData Login(Request req)
        {
            string type = req.Str("loginType");
            string unionid = req.Str("loginUnionid");
            if (type.Length == 0 || unionid.Length == 0) return Status("usererror");
            string identity = type + ":" + unionid;
            Account a = FindIdentity(identity);
            if (type == "phone" || type == "test")
            {
                if (a == null && type == "test")
                {
                    a = NewAccount(type, unionid);
                    a.Password = req.Str("password");
                    a.Identities.Add(identity);
                }
                if (a == null || a.Password != req.Str("password")) return Status("usererror");
                return LoginReply(a);
            }
            if (a == null)
            {
                a = NewAccount(type, req.Str("name"));
                a.Identities.Add(identity);
            }
            return LoginReply(a);
        }

        JsonData VerifyToken(Request req)
        {
            Account a = Caller(req);
            if (a == null) return Status("tokenexpire");
            tokens.Remove(req.Token);
            return LoginReply(a);
        }

        JsonData Logout(Request req)
        {
            tokens.Remove(req.Token);
            return Status("success");
        }

        static bool IsPhone(string phone)
        {
            return Regex.IsMatch(phone, @"^1[3-9]\d{9}$");
        }

        /// <summary>{phone} → {getInterval, verifiorDate} (ms). A new phone number gets a code for
        /// registering or binding (getAuth), a registered one for a password reset (getAuthentication).</summary>
        JsonData SendCode(Request req, bool registered)
        {
            string phone = req.Str("phone");
            if (!IsPhone(phone)) return Status("phonenumberismiss");
            bool exists = FindIdentity("phone:" + phone) != null;
            if (exists && !registered) return Status("phonenumberisexist");
            if (!exists && registered) return Status("phonenumberismiss");
            long now = NowMs();
            string key = (registered ? "reset:" : "auth:") + phone;
            if (codes.TryGetValue(key, out VerifyCode last) && now - last.Sent < CodeIntervalMs) return Status("authcode_getbusy");
            VerifyCode c = new VerifyCode { Code = codeRandom.Next(0, 1000000).ToString("D6"), Sent = now };
            codes[key] = c;
            Console.WriteLine("game server: verification code for " + phone + ": " + c.Code);
            JsonData reply = Success("getInterval", CodeIntervalMs);
            reply["verifiorDate"] = now;
            return reply;
        }

        /// <summary>Whether code is the one last sent to phone for that purpose ("auth", "reset") and
        /// still good; a good code is used up.</summary>
        bool TakeCode(string purpose, string phone, string code)
        {
            string key = purpose + ":" + phone;
            if (!codes.TryGetValue(key, out VerifyCode c) || c.Code != code || NowMs() - c.Sent > CodeLifeMs) return false;
            codes.Remove(key);
            return true;
        }

        /// <summary>{loginUnionid: phone, password, authCode} → a new phone account, logged in.</summary>
        JsonData Register(Request req)
        {
            string phone = req.Str("loginUnionid");
            string password = req.Str("password");
            if (!IsPhone(phone) || password.Length == 0) return Status("usererror");
            if (FindIdentity("phone:" + phone) != null) return Status("phonenumberisexist");
            if (!TakeCode("auth", phone, req.Str("authCode"))) return Status("autherror");
            Account a = NewAccount("phone", null);
            a.Phone = phone;
            a.Password = password;
            a.Identities.Add("phone:" + phone);
            return LoginReply(a);
        }

        /// <summary>{phone, password, authCode} → the new password is set, the account's other
        /// logins end, and the caller is logged in.</summary>
        JsonData UpdateUserIsp(Request req)
        {
            string phone = req.Str("phone");
            string password = req.Str("password");
            Account a = FindIdentity("phone:" + phone);
            if (a == null) return Status("phonenumberismiss");
            if (password.Length == 0) return Status("usererror");
            if (!TakeCode("reset", phone, req.Str("authCode"))) return Status("autherror");
            a.Password = password;
            foreach (KeyValuePair<string, string> t in new List<KeyValuePair<string, string>>(tokens))
                if (t.Value == a.UserId) tokens.Remove(t.Key);
            return LoginReply(a);
        }

        /// <summary>{loginType, loginUnionid, loginToken, name, password} → the caller's account also
        /// logs in with that identity and is shown as that login type. A phone number needs its
        /// verification code as loginToken, and a password.</summary>
        JsonData BindAccount(Request req)
        {
            Account a = Caller(req);
            if (a == null) return Status("tokenexpire");
            string type = req.Str("loginType");
            string unionid = req.Str("loginUnionid");
            if (type.Length == 0 || unionid.Length == 0 || type == "yk" || type == "test") return Status("usererror");
            if (a.LoginType != "yk") return Status("code_channel_bind_already");
            string identity = type + ":" + unionid;
            Account other = FindIdentity(identity);
            if (other != null && other != a) return Status(type == "phone" ? "phonenumberisexist" : "code_channel_account_bind_already");
            if (type == "phone")
            {
                if (req.Str("password").Length == 0) return Status("usererror");
                if (!TakeCode("auth", unionid, req.Str("loginToken"))) return Status("autherror");
                a.Phone = unionid;
                a.Password = req.Str("password");
            }
            if (other == null) a.Identities.Add(identity);
            a.LoginType = type;
            return Success("user", a.ToJson());
        }

        /// <summary>{loginType} → the caller's identities of that type are taken off; the account
        /// takes the type of its first identity left (a bound guest's is "yk").</summary>
        JsonData UnbindAccount(Request req)
        {
            Account a = Caller(req);
            if (a == null) return Status("tokenexpire");
            string type = req.Str("loginType");
            if (type == "yk" || a.Identities.RemoveAll(i => i.StartsWith(type + ":")) == 0) return Status("usererror");
            if (type == "phone")
            {
                a.Phone = "";
                a.Password = "";
            }
            a.LoginType = a.Identities.Count > 0 ? a.Identities[0].Substring(0, a.Identities[0].IndexOf(':')) : "yk";
            return Status("success");
        }

        /// <summary>{popularizeNum (a code, or the query that names it: Share.cs InvitationCode)} →
        /// {status, type, receiveInfo}: a friend's invitation code
        /// (type "invite_user": both get InviteReward diamonds) or a redemption code (type "coupon").</summary>
        JsonData ReceivePopularizeNum(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                string code = InvitationCode(req.Str("popularizeNum")).Trim().ToUpperInvariant();
                JsonData reply;
                Account inviter = null;
                foreach (Account o in accounts.Values)
                    if (o.InviteCode == code) inviter = o;
                if (inviter != null || code.Length == 8)
                {
                    if (inviter == null) reply = Status("user_error");
                    else if (inviter == a) reply = Status("same_user_error");
                    else if (a.InvitedBy != null) reply = Status("had_receive");
                    else if (inviter.InvitedBy == a.UserId) reply = Status("had_src_invite");
                    else if (NowMs() - s.CreateDate > InviteDays * 24L * 3600 * 1000) reply = Status("user_overtime");
                    else
                    {
                        a.InvitedBy = inviter.UserId;
                        AddDiamonds(a, InviteReward);
                        AddDiamonds(inviter, InviteReward);
                        reply = Status("success");
                        reply["receiveInfo"] = "邀请成功，钻石+" + InviteReward;
                    }
                    reply["type"] = "invite_user";
                    return reply;
                }
                if (!RedeemCodes.TryGetValue(code, out int diamonds)) reply = Status("code_is_not_coupon");
                else if (!a.Redeemed.Add(code)) reply = Status("had_receive");
                else
                {
                    AddDiamonds(a, diamonds);
                    reply = Status("success");
                    reply["receiveInfo"] = "兑换成功，钻石+" + diamonds;
                }
                reply["type"] = "coupon";
                return reply;
            });
        }
    }
}
