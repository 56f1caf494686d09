namespace Soduko
{
    /// <summary>
    /// 登录提示类型: what LoginAskUI asks about (ev LOGIN_ASK).
    /// </summary>
    public enum OpenErrorAskType
    {
        UserTimeOut,    //用户失效，请重新登录
        UserLoginOut,   //用户在其他地方已登陆
        NetError        //网络异常
    }
}
