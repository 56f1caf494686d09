/// <summary>
/// 全局数据: what sharing leaves for the screens that follow.
/// </summary>
public partial class Global_Data
{
    /// <summary>
    /// 分享解锁: the AnswerType of the blue-sky variant a share just unlocked (set by ShareUI), 0
    /// for none; the variant screens show it unlocked and set it back to 0.
    /// </summary>
    public int ShareBlueSky;
}
