/// <summary>
/// 存储预制体路径名字
/// </summary>
public class ProConst
{
    /// <summary>
    /// Each value is the prefab name string callers receive. Because these are const fields, C#
    /// copies each value into every referencing assembly at compile time, so an edited string only
    /// takes effect in code rebuilt against this class.
    /// </summary>
    public const string LoginUI = "LoginUI";
    public const string LoginAskUI = "LoginAskUI";
    /// <summary>
    /// Field names and values do not always match. This identifier ends in UI, but the string
    /// callers get is Main_Panel.
    /// </summary>
    public const string Main_PanelUI = "Main_Panel";
    public const string Answer_Select_PanelUI = "Answer_Select_Panel";
    public const string Answer_Table_Panel = "Answer_Table_Panel";
    public const string Answer_PanelUI = "Answer_Panel";
    public const string Pause_PopUp = "Pause_PopUp";
    public const string ADClear_PopUp = "ADClear_PopUp";
    public const string GameResults_Panel = "GameResults_Panel";
    /// <summary>
    /// The value drops the underscore that the field name carries, and PuzzleGameResults_Panel
    /// below does the same. Searching for the field name will not find WarGameResultsPanel.
    /// </summary>
    public const string WarGameResults_Panel = "WarGameResultsPanel";
    public const string PuzzleGameResults_Panel = "PuzzleGameResultsPanel";
    /// <summary>
    /// The Soduko spelling appears in both the field and the value. Editing the value changes the
    /// name every caller receives.
    /// </summary>
    public const string Feature_Soduko_PanelUI = "Feature_Soduko_Panel";
    /// <summary>
    /// Register_Panel and Logout_Panel hold the values RegisterUI and LogoutUI, despite their Panel
    /// suffix.
    /// </summary>
    public const string Register_Panel = "RegisterUI";
    public const string Logout_Panel = "LogoutUI";
    public const string Setting_Panel = "Setting_Panel";
    public const string Purchase_Panel = "Purchase_Panel";
    public const string Purchase_Accept_PopUp = "Purchase_Accept_PopUp";
    public const string Course_Select_PanelUI = "Course_Select_Panel";
    public const string Course_PanelUI = "Course_Panel";
    public const string Course_Finish_Panel = "Course_Finish_Panel";
    public const string Exercises_Panel = "Exercises_Panel";
    public const string ExercisesResultsPanel = "ExercisesResultsPanel";
    public const string NickNameUI = "NickNameUI";
    public const string HeadUI = "HeadUI";
    public const string CardUI = "CardUI";
    public const string SpecialSelectPanel = "SpecialSelectPanel";
    public const string SpecialPanel = "SpecialPanel";
    public const string SpecialBuyUI = "SpecialBuyUI";
    /// <summary>
    /// NoMoney maps to NoMoneyUI, so the value carries a suffix the field lacks.
    /// </summary>
    public const string NoMoney = "NoMoneyUI";
    public const string YKLoginUI = "YKLoginUI";
    public const string IsToBuyUI = "IsToBuyUI";
    public const string MyUI = "MyUI";
    public const string StatisticsUI = "StatisticsUI";
    public const string BadgeUI = "BadgeUI";
    public const string DiagonalPanel = "DiagonalPanel";
    public const string FourPanel = "FourPanel";
    public const string ParityPanel = "ParityPanel";
    public const string DailyChallenge_PanelUI = "DailyChallenge_Panel";
    public const string BadgeDetailUI = "BadgeDetailUI";
    public const string StoreUI = "StoreUI";
    public const string PrivilegeDetailUI = "PrivilegeDetailUI";
    public const string AnalyseUI = "AnalyseUI";
    public const string ShareUI = "ShareUI";
    public const string ShareBadgeUI = "ShareBadgeUI";
    public const string ShareCourseUI = "ShareCourseUI";
    public const string ShareFriendUI = "ShareFriendUI";
    public const string QR_CodeUI = "QR_CodeUI";
    public const string LoadingUI = "LoadingUI";
    public const string PrivacyUI = "PrivacyUI";
    public const string ResurgenceUI = "ResurgenceUI";
    /// <summary>
    /// This is a Panel-named field with a UI-named value, FindPasswordUI.
    /// </summary>
    public const string FindPassword_Panel = "FindPasswordUI";
    public const string InvitationCodeUI = "InvitationCodeUI";

    public const string WarmPromptUI = "WarmPromptUI";

    /// <summary>
    /// PigUI resolves to Pig_Select_Panel, whose form is unlike the field name.
    /// </summary>
    public const string PigUI = "Pig_Select_Panel";
    public const string TryCourseUI = "TryCourseUI";
    /// <summary>
    /// 用户生成内容游戏页面
    /// </summary>
    public const string UGC_Panel = "UGC_Panel";
    /// <summary>
    /// From here, several names reuse a base name with a Four or Six prefix. For example,
    /// FourDiagonalPanel and SixDiagonalPanel sit beside DiagonalPanel.
    /// </summary>
    public const string SixPanel = "SixPanel";
    public const string KillerPanel = "KillerPanel";
    public const string GreaterthanPanel = "GreaterthanPanel";
    public const string BlueSkyPanel = "BlueSkyPanel";
    public const string BlueSkySelectPanel = "BlueSkySelectPanel";
    public const string BlueSkyTablePanel = "BlueSkyTablePanel";
    public const string SuperStorePanel = "SuperStorePanel";
    public const string FourDiagonalPanel = "FourDiagonalPanel";
    public const string FourParityPanel = "FourParityPanel";
    public const string FourKillPanel = "FourKillPanel";
    public const string SixDiagonalPanel = "SixDiagonalPanel";
    public const string SixParityPanel = "SixParityPanel";
    public const string SixKillPanel = "SixKillPanel";
    public const string FourGreaterthanPanel = "FourGreaterthanPanel";
    public const string SixGreaterthanPanel = "SixGreaterthanPanel";
    /// <summary>
    /// The identifier has an extra n that its value FourContinuePanel lacks. Code referencing it
    /// must use the identifier exactly as written.
    /// </summary>
    public const string FourContinuenPanel = "FourContinuePanel";
    public const string SixContinuePanel = "SixContinuePanel";
    public const string HourChallenge_Panel = "HourChallenge_Panel";
    /// <summary>
    /// 整点挑战列表面板
    /// </summary>
    public const string HourChallengeList_Panel = "HourChallengeList_Panel";
    public const string HourRePlay_Panel = "HourRePlay_Panel";
    /// <summary>
    /// 方块训练界面
    /// </summary>
    public const string CiLiFang_Panel = "CiLiFang_Panel";
    /// <summary>
    /// 全部钻石获取完成后的面板
    /// </summary>
    public const string ZuanShi_Panel = "ZuanShi_Panel";

    public const string CiLiFang_Answer_Panel = "CiLiFang_Answer_Panel";

    public const string Training_Panel = "Training_Panel";

    public const string StarStore_Panel = "StarStore_Panel";
    public const string Training_AnswerSelect_Panel = "Training_AnswerSelect_Panel";
    public const string Schulte_Panel = "Schulte_Panel";
    public const string Schulte_Select_Panel = "Schulte_Select_Panel";

    /// <summary>
    /// ToolUI and BindingUI keep the field and value identical, as most entries in this class do.
    /// </summary>
    public const string ToolUI = "ToolUI";
    public const string BindingUI = "BindingUI";

    /******  puzzle  *********/
    public const string ContinuePanel = "ContinuePanel";
    public const string SixOne_Panel = "SixOne_Panel";
    public const string TrySpecial_Panel = "TrySpecial_Panel";

    public const string Skin_Panel = "Skin_Panel";

    /*****  丝绸之路  ******/
    public const string SilkRoadPanel = "SilkRoadPanel";
    public const string SilkRoadAnswerPanel = "SilkRoadAnswerPanel";
    /// <summary>
    /// From SilkNine on, the Silk values are bare names with no Panel or UI suffix, unlike
    /// SilkRoadPanel and SilkRoadAnswerPanel.
    /// </summary>
    public const string SilkNine = "SilkNine";
    public const string SilkJC = "SilkJC";
    public const string SilkDiagonal = "SilkDiagonal";
    public const string SilkParity = "SilkParity";
    public const string SilkNoContinue = "SilkNoContinue";
    public const string SilkBL = "SilkBL";
    public const string SilkKiller = "SilkKiller";

    public const string ShanhuUI = "ShanhuUI";

    /// <summary>
    /// The War entries share a prefix with WarGameResults_Panel, whose value is written without an
    /// underscore.
    /// </summary>
    public const string War_Panel = "War_Panel";
    public const string WarList_Panel = "WarList_Panel";
    public const string WarMapList_Panel = "WarMapList_Panel";

    /// <summary>
    /// 第七世界主面板
    /// </summary>
    public const string Puzzle_Panel = "Puzzle_Panel";

    /// <summary>
    /// To add a prefab, add another public const with its exact prefab name as the value. The class
    /// does nothing to keep values unique.
    /// </summary>
    public const string Book_Panel = "Book_Panel";
}
