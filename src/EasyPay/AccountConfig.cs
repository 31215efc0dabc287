/*
 * Process-wide, writable settings read by the account code: app ids and secret, and the pay server
 * and WeChat token URLs. The package name, salt and channel name stay null until assigned.
 */
namespace EasyPay
{
    public static class AccountConfig
    {
        public static string ALILogin_WebURL_Arg_APPID = "ALI_APP_ID";
        public static string WeChatLogin_WebURL_Arg_APPID = "WECHAT_APP_ID";
        public static string WeChatLogin_AUTHURL_Arg_Secret = "WECHAT_APP_SECRET";
        public static string Lantanex_AUTH_PackageName;
        public static string Lantanex_AUTH_Salt;
        public static string Lantanex_ChannelName;
        public static string Lantanex_PayServer_URL = "https://pay.payportal.example";
        public static string WeChatLogin_AUTHURL = "https://api.weixin.qq.com/sns/oauth2/access_token";
    }
}
