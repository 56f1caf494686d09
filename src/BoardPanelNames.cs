// 题型页名: the names Answer_Table_Panel compares its ON_UPDATE sender with (nameof) to tell
// which mode's level table to show again; GameResults_Panel and the boards send the same strings.
// Only the names are used, so each is a bare static class.

/// <summary>四宫对角线 (FourPanel)</summary>
public static class FourDiagonalPanel { }
/// <summary>四宫奇偶 (FourPanel)</summary>
public static class FourParityPanel { }
/// <summary>四宫杀手 (FourPanel)</summary>
public static class FourKillPanel { }
/// <summary>六宫对角线 (SixPanel)</summary>
public static class SixDiagonalPanel { }
/// <summary>六宫奇偶 (SixPanel)</summary>
public static class SixParityPanel { }
/// <summary>六宫杀手 (SixPanel)</summary>
public static class SixKillPanel { }
/// <summary>四宫数比 (FourPanel)</summary>
public static class FourGreaterthanPanel { }
/// <summary>六宫数比 (SixPanel)</summary>
public static class SixGreaterthanPanel { }
/// <summary>四宫连续 (FourPanel)</summary>
public static class FourContinuePanel { }
/// <summary>六宫连续 (SixPanel)</summary>
public static class SixContinuePanel { }
/// <summary>丝路九宫 (SilkRoadAnswerPanel)</summary>
public static class SilkNine { }
/// <summary>丝路锯齿</summary>
public static class SilkJC { }
/// <summary>丝路对角线</summary>
public static class SilkDiagonal { }
/// <summary>丝路奇偶</summary>
public static class SilkParity { }
/// <summary>丝路不连续</summary>
public static class SilkNoContinue { }
/// <summary>丝路BL</summary>
public static class SilkBL { }
/// <summary>丝路杀手</summary>
public static class SilkKiller { }
