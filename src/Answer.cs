/// <summary>
/// 题目记录: one puzzle in play, as the board (nowAswer), Global_Data.record_Answer[(int)AnswerType]
/// and the AnswerTemporaryData row keep it. The text fields start empty, the value a new game
/// writes, so a record saved before its first move reads back as it was written.
/// </summary>
public class Answer
{
    /// <summary>
    /// 题目类型: the mode, also the record's slot in record_Answer and the row's typeId.
    /// </summary>
    public AnswerType AnswerType;
    /// <summary>
    /// 题库ID: the server's id of the puzzle.
    /// </summary>
    public string libraryId = "";
    /// <summary>
    /// 按钮索引: the level's number in its list, as text (the daily challenge keeps its month here,
    /// the hour challenge its gameType).
    /// </summary>
    public string buttonIndex = "";
    /// <summary>
    /// 题目数量: how many levels the list of this mode and difficulty holds, as text.
    /// </summary>
    public string AnswerNum = "";
    /// <summary>
    /// 难度: 1-based, indexes DifficultyName[level - 1].
    /// </summary>
    public int level;
    /// <summary>
    /// 数独结果: the solution, one digit a cell.
    /// </summary>
    public string sudokuAnswer = "";
    /// <summary>
    /// 数独题目: the givens, one digit a cell.
    /// </summary>
    public string sudokuInfo = "";
    /// <summary>
    /// 填写答案: the moves so far (GetRecall_Data), also the replay sent with a win.
    /// </summary>
    public string data = "";
    /// <summary>
    /// 最终答案: the board as it stands (GetFinal_Data); DB column finaldata.
    /// </summary>
    public string final_data = "";
    /// <summary>
    /// 配伍玩法: the per-cell marks (GetAssociation_Data); DB column associationdata.
    /// </summary>
    public string association_data = "";
    /// <summary>
    /// 游戏名: the title suffix, e.g. "每日挑战" + date, or an hour round's order.
    /// </summary>
    public string name = "";
}
