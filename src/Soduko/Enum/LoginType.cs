namespace Soduko.Enum
{
    /// <summary>
    /// 登录方式, as the server and the last-login marker name them.
    /// </summary>
    public enum LoginType
    {
        [StringValue("wx")]
        WX,
        [StringValue("qq")]
        QQ,
        [StringValue("ios")]
        IOS,
        [StringValue("yk")]
        YK,
        [StringValue("phone")]
        PHONE,
        [StringValue("test")]
        TEST
    }
}
