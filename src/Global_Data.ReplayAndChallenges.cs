using System;
using System.Collections.Generic;
using Soduko.Controller;

/// <summary>
/// 全局数据: what the replay viewer (复盘), the daily challenge and the hourly challenge keep
/// between screens.
/// </summary>
public partial class Global_Data
{
    /// <summary>
    /// 复盘向前步: the replay's steps in play order, each holding the cells as they are after the
    /// step (Sudoku_Checkerboard_Analyse.InitCheckerboard fills it).
    /// </summary>
    public List<Recall_Step> Forward_Date_Step = new List<Recall_Step>();
    /// <summary>
    /// 复盘向后步: the replay's steps in play order, each holding the cells as they were before
    /// the step.
    /// </summary>
    public List<Recall_Step> Backwards_Date_Step = new List<Recall_Step>();
    /// <summary>
    /// 点赞: 1 when the user liked the replay on show, else 0.
    /// </summary>
    public int ZanBtn = 0;
    /// <summary>
    /// 举报: 1 when the user reported the replay on show, else 0.
    /// </summary>
    public int CaiBtn = 0;
    /// <summary>
    /// 剩余观看次数: today's free replay views of the hourly challenge (getToolsDaily "vr" lastNum).
    /// </summary>
    public int haveLook = 0;
    /// <summary>
    /// 整点挑战进行日: the hour of the hourly round the user played last; the challenge list
    /// reopens on its day.
    /// </summary>
    public DateTime HourPlayingAnswerDay = DateTime.Now;

    /// <summary>
    /// 时分秒: seconds as "HH:MM:SS" (3725 gives "01:02:05").
    /// </summary>
    public string Get_HMS_Time(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return (seconds / 3600).ToString().PadLeft(2, '0') + ":" + (seconds / 60 % 60).ToString().PadLeft(2, '0') + ":" + (seconds % 60).ToString().PadLeft(2, '0');
    }

    /// <summary>
    /// 用户ID: the logged-in user's id, "" when nobody is logged in.
    /// </summary>
    public string getUserID()
    {
        string id, token;
        LoginController.Instance.GetIdAndToken(out id, out token);
        return id;
    }
}
