namespace Soduko.Enum
{
    /// <summary>
    /// 应用商店渠道: the row of AndroidPlatform.PlatformAD_Data (1 "mi_", 2 "yyb_").
    /// </summary>
    public enum PLATFORM
    {
        MM = 1,
        YSB = 2
    }
}
