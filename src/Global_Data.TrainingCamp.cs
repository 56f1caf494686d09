using System.Collections.Generic;

/// <summary>
/// 全局数据: the training camp's game task (Training_AnswerSelect_Panel's puzzles, played one after
/// another in Exercises_Panel).
/// </summary>
public partial class Global_Data
{
    /// <summary>
    /// 训练题列表: the puzzles of the training day's game task, in order.
    /// </summary>
    public List<TraningAnswer> TraningAnswer_List = new List<TraningAnswer>();
    /// <summary>
    /// 当前训练题: TraningAnswer_List's index of the puzzle being played.
    /// </summary>
    public int TraningAnswerTouchIndex = 0;
    /// <summary>
    /// 训练题数: how many puzzles the task holds; the last one finishes the day.
    /// </summary>
    public int TraningAnswerMaxIndex = 0;
}
