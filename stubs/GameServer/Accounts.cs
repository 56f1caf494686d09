// Stand-in for the game's server: accounts and logins (/app/login/...). A guest or a third-party
// identity gets an account at its first login; a phone account is registered with a password.
// Tokens are handed out at login and name the account in later requests.
using System.Collections.Generic;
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

        void RegisterAccountRoutes()
        {
            Route("/app/login/login", Login);
            Route("/app/login/verifyToken", VerifyToken);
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
            JsonData reply = Status("success");
            reply["token"] = token;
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
    }
}
