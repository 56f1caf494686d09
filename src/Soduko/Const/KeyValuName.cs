/*
 * Gives each named entry a distinct integer index from 0 to 6, so a new entry needs an unused
 * number.
 */
namespace Soduko.Const
{
    public class KeyValuName
    {
        public const int GuideTime = 0;
        public const int GuideJinDu = 1;
        public const int FullAdIndex = 2;
        public const int AdAskIndex = 3;
        public const int VipEndTime = 4;
        public const int LastLoginType = 5;
        public const int OutBannerTime = 6;
    }
}
