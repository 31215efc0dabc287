/*
 * Maps numeric channel ids to fixed display names; any id not listed, such as 5, yields an empty
 * string.
 */
namespace EasyPay.Tool
{
    public class ChannelConvert
    {
        public static string ChangedChannelName(int channelId)
        {
            switch (channelId)
            {
                case 3: return "腾讯";  
                case 4: return "联想";
                case 2: return "360";
                case 1: return "华军";
                case 7: return "金山";
                default: return "";
            }
        }
    }
}
