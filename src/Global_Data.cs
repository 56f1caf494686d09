using System;
using UnityEngine;

/// <summary>
/// 全局数据: the game's state shared by every page, one instance for the run.
/// </summary>
public class Global_Data
{
    private static readonly Global_Data _instance = new Global_Data();
    public static Global_Data Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 日志开关: Debuger writes only while it is on.
    /// </summary>
    public bool canLogic = false;
    /// <summary>
    /// 加载完成: set by the loading screen before the login screen opens.
    /// </summary>
    public bool LoadingFinish = false;
    /// <summary>
    /// 使用测试时间: the test clock (TestTime) stands for today.
    /// </summary>
    public bool useTextTime = false;
    /// <summary>
    /// 红点时间: the day the target tab's red dot was last cleared.
    /// </summary>
    public DateTime redBallTime;
}
