/*
 * Chooses the account implementation once per process and stores the pay server settings. The
 * static constructor runs before the first line of Initialize, so DefaultAccount exists before
 * AccountConfig is filled. NationUserAccount reads AccountConfig only when it builds a request.
 */
namespace EasyPay
{
    public class UserAccountHelper
    {
        /// <summary>
        /// Written by LeaveWindow's checkbox.
        /// </summary>
        public static bool IsDisplayAdvertisement = false;
        public static IUserAccount DefaultAccount { get; private set; }
        private static string _channelName;
        public static void Initialize(string aliAPPID, string packageName, string authKey, string channelName)
        {
            AccountConfig.ALILogin_WebURL_Arg_APPID = aliAPPID;
            AccountConfig.Lantanex_AUTH_PackageName = packageName;
            AccountConfig.Lantanex_AUTH_Salt = authKey;
            AccountConfig.Lantanex_ChannelName = channelName;
        }
        static UserAccountHelper()
        {
            if (Tool.EnvironmentHelper.IsUWPEnvironment)
                DefaultAccount = new MicrosoftUserAccount();
            else
                DefaultAccount = new NationUserAccount();
        }
    }
}
