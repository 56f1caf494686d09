/*
 * Shares one per-platform ad configuration object through the static Instance property.
 * PlatformAD_Data holds one row of seven strings per platform, and PlatformAD_Index chooses which
 * row applies.
 */
using UnityEngine;
public class AndroidPlatform
{
    public bool isBeginYKLogin = true;
    /// <summary>
    /// Seven rows, so valid row indexes run from 0 to 6. Column 0 is a prefix ending in an
    /// underscore and column 4 is a display name. For example, [1, 1] reads "AD_APP_ID_2".
    /// </summary>
    public string[,] PlatformAD_Data = {
                                        { "tap_", "AD_APP_ID_1","AD_SLOT_ID_1", "AD_SLOT_ID_2", "TapTap", "AD_SLOT_ID_3", "AD_SLOT_ID_4"},
                                        { "mi_", "AD_APP_ID_2","AD_SLOT_ID_5", "AD_SLOT_ID_6", "XiaoMi", "AD_SLOT_ID_7", "AD_SLOT_ID_8"},
                                        { "yyb_", "AD_APP_ID_1","AD_SLOT_ID_1", "AD_SLOT_ID_2", "YingYongBao", "AD_SLOT_ID_3", "AD_SLOT_ID_4"},
                                        { "oppo_", "AD_APP_ID_1","AD_SLOT_ID_1", "AD_SLOT_ID_2", "OPPO", "AD_SLOT_ID_3", "AD_SLOT_ID_4"},
                                        { "hw_", "AD_APP_ID_1","AD_SLOT_ID_1", "AD_SLOT_ID_2", "HuaWei", "AD_SLOT_ID_3", "AD_SLOT_ID_4"},
                                        { "vivo_", "AD_APP_ID_3","AD_SLOT_ID_1", "AD_SLOT_ID_2", "VIVO", "AD_SLOT_ID_3", "AD_SLOT_ID_4"},
                                        { "ay_", "AD_APP_ID_1","AD_SLOT_ID_1", "AD_SLOT_ID_2", "AoYu", "AD_SLOT_ID_3", "AD_SLOT_ID_4"},
                                        };
    /// <summary>
    /// Starts at 1, which picks the second row. That is the only row using AD_APP_ID_2 and slots 5
    /// to 8.
    /// </summary>
    public int PlatformAD_Index = 1;
    public string PlatfromName = "";
    public static AndroidPlatform Instance {
        get {
            return _instance;
        }
    }
    /// <summary>
    /// Created once when the type initializes, so Instance always returns this same object.
    /// </summary>
    private static readonly AndroidPlatform _instance = new AndroidPlatform();
}
