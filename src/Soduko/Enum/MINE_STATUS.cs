namespace Soduko.Enum
{
    /// <summary>
    /// 协议页面: the page PrivacyUI shows for ev MINE_PRIVACY (0 privacy policy, 2 user agreement).
    /// </summary>
    public enum MINE_STATUS
    {
        PRIVACY_PROTOCOL = 0,
        USER_PROTOCOL = 2
    }
}
