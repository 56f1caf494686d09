/// <summary>
/// 事件类型: the events that pages broadcast to each other through EventCenter.
/// </summary>
public enum eEventType
{
    ON_UPDATE,
    YK,
    LOGIN_OR_BINDING,
    MINE_PRIVACY,
}
