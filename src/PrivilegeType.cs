/// <summary>
/// 会员特权: replay analysis, double rewards, error check, unlimited play, no ads.
/// </summary>
public enum PrivilegeType
{
    FUPAN,
    FANBEI,
    JIANCUO,
    CHANGEWAN,
    OUTAD
}
