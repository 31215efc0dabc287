/*
 * Starts the example app: configures the account helper, optionally repoints server URLs from the
 * first argument, loads the language, then logs in before fetching privileges.
 */
using System.Windows;
using EasyPay.Utils;

namespace EasyPay.Example
{
    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // ids and key of the pay server stand-in's start in the README
            UserAccountHelper.Initialize("ALI_APP_ID", "com.example.easypay", "EXAMPLE_AUTH_KEY", "example");
            if (e.Args.Length > 0)
            {
                // A base B gives pay server B and token URL B/sns/oauth2/access_token.
                AccountConfig.Lantanex_PayServer_URL = e.Args[0];
                AccountConfig.WeChatLogin_AUTHURL = e.Args[0] + "/sns/oauth2/access_token";
            }
            LanguageHelper.LoadLanguage();
            await UserAccountHelper.DefaultAccount.DefaultUserLoginAsync();
            await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem();
        }
    }
}
