using Soduko.Const;
using UnityEngine;

/// <summary>
/// 全局数据: what the settings page and the debug overlay keep.
/// </summary>
public partial class Global_Data
{
    /// <summary>
    /// 更新地址: the download page of the latest version, from the server's version check (Log);
    /// the update buttons open it. Empty until the check answers.
    /// </summary>
    public string UpdateURL = "";

    /// <summary>
    /// 保存本地设置: keeps one rule of the settings page on the device, 1 on and 0 off, under
    /// "Setting_" + its field name, where GetSetting reads it back; save writes PlayerPrefs to disk
    /// at once (the settings page leaves that to PlayerPrefs).
    /// </summary>
    public void SaveSetting(string name, int value, bool save)
    {
        PlayerPrefs.SetInt(SettingKey + name, value);
        if (save)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 会员到期提示: whether the membership-end notice was seen (1) or is to show again (0), kept
    /// in PlayerPrefs under Constant.KeyValueDB + KeyValuName.VipEndTime.
    /// </summary>
    public void SaveVipEndTimeLook(int look)
    {
        PlayerPrefs.SetInt(Constant.KeyValueDB + KeyValuName.VipEndTime, look);
    }
}
