/// <summary>
/// 回调委托, used by EventCenter listeners and the game's components.
/// </summary>
public delegate void CallBack();
public delegate void CallBack<T>(T arg);
public delegate void CallBack<T, X>(T arg1, X arg2);
