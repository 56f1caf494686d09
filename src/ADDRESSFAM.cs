/// <summary>
/// IP地址类型
/// </summary>
public enum ADDRESSFAM
{
    IPv4,
    IPv6
}
