using UnityEngine;

/// <summary>
/// 颜色表: the board's palette as "#RRGGBB" texts; the play screens set it for the skin in use.
/// </summary>
public class Color_Table
{
    /// <summary>
    /// These are not readonly, so the screens can swap in a skin's palette. A Color built from one
    /// of them earlier keeps the old value until it is read again.
    /// </summary>
    public static string DEFAULT = "#FFFFFF";           //格子底色
    public static string PITCH_ON = "#66b1ff";          //选中
    public static string PITCH_ON_NEXT = "#d1eeff";     //选中的行列宫
    public static string PITCH_ALIKE = "#81cdf8";       //相同数字
    public static string PITCH_ERROR = "#ff6775";       //冲突
    public static string SMALL_LINE = "#5F5F5F";        //细线
    public static string BIG_LINE = "#434343";          //宫线
    public static string TEXT_CORRECT = "#0000FF";      //填入的数字
    public static string TEXT_ANSWER = "#646e7b";       //题目数字
    public static string TEXT_ERROR = "#ff0000";        //错误数字
    public static string TEXT_CCCCC = "#fc7101";
    public static string CANDIDATE_NORMAL = "#000000";  //候选数
    public static string CANDIDATE_CONFLICT = "#ff0000";//冲突的候选数
    public static string FINISH_COLOR = "#ffe08a";      //完成行列宫的动画色
    public static string KEY_WRITE = "#FFFFFF";         //提示: 底色
    public static string KEY_HEIGHTLIGHT = "#fff2b3";   //提示: 高亮
    public static string KEY_COLOTCHANGE = "#c8f0c8";   //提示: 变化的格子
    public static string KEY_SWITCH_COLOR = "#ffd1d1";  //提示: 排除
    public static string INPUT_BUTTON_POINT = "#66b1ff";//键盘点
    public static string HOUR_WIN_COLOR = "#ff9c00";    //整点挑战: 自己上榜
    public static string HOUR_NORMAL_COLOR = "#666666"; //整点挑战: 榜上其他人
    public static string BUTTON_GREEN = "#36c16f";      //按钮文字: 绿
    public static string BUTTON_WRITE = "#FFFFFF";      //按钮文字: 白
    public static string KILLER = "#000000";            //杀手数独: 围栏与和
    public static string GREATER_THAN = "#000000";      //数比数独: 不等号
    public static string CONTINUE_LINE = "#3182F6";     //连续数独: 连续标记

    /// <summary>
    /// "#RRGGBB" or "#RRGGBBAA"; anything else gives white.
    /// </summary>
    public static Color GetColor(string hex)
    {
        // Only "#RRGGBB" or "#RRGGBBAA" get past here. Null, empty, a missing '#' or any other
        // length give opaque white instead of throwing. A right-length text with non-hex digits
        // still throws a FormatException from Convert.ToInt32.
        if (string.IsNullOrEmpty(hex) || hex[0] != '#' || (hex.Length != 7 && hex.Length != 9))
        {
            return Color.white;
        }
        // Alpha comes from the last pair when there is one: "#66b1ff80" gives 0x80 = 128, and
        // 128/255 ≈ 0.502. Seven characters mean fully opaque.
        float a = hex.Length == 9 ? System.Convert.ToInt32(hex.Substring(7, 2), 16) / 255f : 1f;
        // Each pair becomes 0..1. "#66b1ff" gives 102/255 = 0.4, 177/255 ≈ 0.694 and 255/255 = 1.
        return new Color(System.Convert.ToInt32(hex.Substring(1, 2), 16) / 255f,
            System.Convert.ToInt32(hex.Substring(3, 2), 16) / 255f,
            System.Convert.ToInt32(hex.Substring(5, 2), 16) / 255f, a);
    }
}
