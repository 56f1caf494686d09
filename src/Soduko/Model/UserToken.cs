namespace Soduko.Model
{
    /// <summary>
    /// 登录凭证: a row of the user_token table, what a later login is made with again.
    /// </summary>
    public class UserToken
    {
        public string loginType = "";
        public string loginUnionid = "";
        public string loginToken = "";
        public string password = "";
    }
}
