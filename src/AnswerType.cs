/// <summary>
/// 题目类型: the game mode of a puzzle. The value is its slot in Global_Data.record_Answer (and in
/// SpecialTips, isFunPlay, AnswerTypeNmae) and the typeId of its AnswerTemporaryData row. The server's
/// game type is value+1 below 16 and value-1 from 16 on, except the types it numbers itself
/// (SPECIAL_SIX 10, BlUESKY 11/12, CONTINUE 37-39, SILKROAD 40-46, CILIFANG 29-34, PIG "7"/"7_1").
/// Slot 37 has no name: it is the training quiz's (Exercises_Panel uses record_Answer[37]).
/// </summary>
public enum AnswerType
{
    /// <summary>
    /// 随机数独: record_Answer[0], typeId 0; server type 1.
    /// </summary>
    NORMAL_EXERCISE = 0,
    /// <summary>
    /// 随机数独, the name Answer_Panel routes by. Must equal NORMAL_EXERCISE: the random game is
    /// slot 0 (Answer_Select_Panel, GameResults_Panel fill record_Answer[0]), so its AnswerType is 0;
    /// as another value, leaving a random game would open no screen and its result would return
    /// over Answer_Table_Panel instead of Answer_Select_Panel.
    /// </summary>
    NORMAL = NORMAL_EXERCISE,
    /// <summary>
    /// 经典数独 in a picture puzzle cell (Puzzle_Panel opens Answer_Panel for it): the server's
    /// classic type 1 converts to 0, so it is NORMAL_EXERCISE.
    /// </summary>
    CLASSIC = NORMAL_EXERCISE,
    /// <summary>
    /// 经典数独 in a map battle cell (War_Panel opens Answer_Panel for it), as CLASSIC.
    /// </summary>
    SPECIAL = NORMAL_EXERCISE,
    /// <summary>
    /// 关卡模式 (九宫数独 levels): record_Answer[1], typeId 1; server type 2.
    /// </summary>
    NORMAL_LEVEL = 1,
    /// <summary>
    /// 对角线数独: server type 3.
    /// </summary>
    SPECIAL_DIAGONAL = 2,
    /// <summary>
    /// 每日挑战: record_Answer[3], typeId 3; server type 4.
    /// </summary>
    DAILY_CHALLENGE = 3,
    /// <summary>
    /// 四宫数独: server type 5.
    /// </summary>
    SPECIAL_FOUR = 4,
    /// <summary>
    /// 奇偶数独: server type 6.
    /// </summary>
    SPECIAL_PARITY = 5,
    /// <summary>
    /// Hour challenge: record_Answer[6], typeId 6 (HourAnswer).
    /// </summary>
    // Conflict: SpecialSelectPanel.Name[6] says 杀手数独, but killer is 12 everywhere else and HourAnswer needs 6.
    HOUR_CHALLENGE = 6,
    /// <summary>
    /// 火星猪小卡片 (Pig_Select_Panel tab 0).
    /// </summary>
    PIG_LITTLECARD = 7,
    /// <summary>
    /// 火星猪练习册 (Pig_Select_Panel tab 1).
    /// </summary>
    PIG_EXERCISES = 8,
    /// <summary>
    /// 扫一扫: record_Answer[9] (QR_CodeUI).
    /// </summary>
    QRCODE = 9,
    /// <summary>
    /// A user's own puzzle (UGC_Panel); no server type.
    /// </summary>
    UGC_ANSWER = 10,
    /// <summary>
    /// 六宫数独: server type 10 both ways.
    /// </summary>
    SPECIAL_SIX = 11,
    /// <summary>
    /// 杀手数独: server type 13.
    /// </summary>
    SPECIAL_KILLER = 12,
    /// <summary>
    /// 数比数独: server type 14.
    /// </summary>
    SPECIAL_GREATERTHAN = 13,
    /// <summary>
    /// 六宫数独体验包 (BlueSky): server type 11.
    /// </summary>
    BlUESKY_SIX = 14,
    /// <summary>
    /// 九宫数独体验包 (BlueSky): server type 12.
    /// </summary>
    BlUESKY_NINE = 15,
    /// <summary>
    /// 四宫对角线: server type 15; from here on the server type is value-1.
    /// </summary>
    // Conflict: AnalyseUI reads every server type as value+1 and SpecialBuyUI's trial sends value+1; nine other conversions use value-1 from 16.
    SPECIAL_FOUR_DIAGONAL = 16,
    /// <summary>
    /// 四宫奇偶
    /// </summary>
    SPECIAL_FOUR_PARITY = 17,
    /// <summary>
    /// 四宫杀手
    /// </summary>
    SPECIAL_FOUR_KILLER = 18,
    /// <summary>
    /// 六宫对角线
    /// </summary>
    SPECIAL_SIX_DIAGONAL = 19,
    /// <summary>
    /// 六宫奇偶
    /// </summary>
    SPECIAL_SIX_PARITY = 20,
    /// <summary>
    /// 六宫杀手
    /// </summary>
    SPECIAL_SIX_KILLER = 21,
    /// <summary>
    /// 四宫数比
    /// </summary>
    SPECIAL_FOUR_GREATERTHAN = 22,
    /// <summary>
    /// 六宫数比
    /// </summary>
    SPECIAL_SIX_GREATERTHAN = 23,
    /// <summary>
    /// CiLiFang 4x4 (CiLiFang_Answer_Panel, which sends its own server types 29/32).
    /// </summary>
    CILIFANG_FOUR = 24,
    /// <summary>
    /// CiLiFang 6x6 (server types 30/33).
    /// </summary>
    CILIFANG_SIX = 25,
    /// <summary>
    /// CiLiFang 9x9 (server types 31/34).
    /// </summary>
    CILIFANG_NINE = 26,
    /// <summary>
    /// 四宫连续: server type 37.
    /// </summary>
    // Conflict: SpecialBuyUI.OnBuy and SpecialGoods send value-1 (26) for it; Answer_Table_Panel, SpecialSelectPanel, GameResults_Panel and the server-type readers use 37.
    SPECIAL_CONTINUE_FOUR = 27,
    /// <summary>
    /// 六宫连续: server type 38.
    /// </summary>
    SPECIAL_CONTINUE_SIX = 28,
    /// <summary>
    /// 连续数独: server type 39.
    /// </summary>
    SPECIAL_CONTINUE_NINE = 29,
    /// <summary>
    /// 丝路 9x9: server type 40. The silk road is 30..36 in server order 40..46 (SB_Array[value-30]).
    /// </summary>
    // Conflict: GameResults_Panel.GetNewLevelNext sends value-30 for the silk road, Answer_Table_Panel 40+(value-30).
    SPECIAL_SILKROAD_NINE = 30,
    /// <summary>
    /// 丝路 JC: server type 41.
    /// </summary>
    SPECIAL_SILKROAD_JC = 31,
    /// <summary>
    /// 丝路 diagonal: server type 42.
    /// </summary>
    SPECIAL_SILKROAD_DIAGONAL = 32,
    /// <summary>
    /// 丝路 parity: server type 43.
    /// </summary>
    SPECIAL_SILKROAD_PARITY = 33,
    /// <summary>
    /// 丝路 no-continuous: server type 44.
    /// </summary>
    SPECIAL_SILKROAD_NOCONTINUE = 34,
    /// <summary>
    /// 丝路 BL: server type 45.
    /// </summary>
    SPECIAL_SILKROAD_BL = 35,
    /// <summary>
    /// 丝路 killer: server type 46, the last silk road type.
    /// </summary>
    SPECIAL_SILKROAD_KILLER = 36,
}
