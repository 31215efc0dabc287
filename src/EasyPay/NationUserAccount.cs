/*
 * Runs desktop login and purchase against the pay server for WeChat and Alipay accounts.
 * UserLoginAsync opens a modal WebBrowser window on the provider's authorization page.
 * WebBrowser_Navigating watches each navigation, captures the matching redirect URL and closes the
 * dialog. GetUserInfoByRedirectURL then takes the code or userId from that URL's query and
 * exchanges it with the server for user info. The access token and a display name are kept in
 * local data, so DefaultUserLoginAsync can later log in from the cached UserInfo or by token.
 * Purchase asks the server for a payment QR code string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using EasyPay.JsonModel;
using RestSharp;
using DataFormat = RestSharp.DataFormat;
using static EasyPay.Tool.LocalDataFactory;

namespace EasyPay
{
    public class NationUserAccount : BaseUserAccount
    {
        /// <summary>
        /// Read at the start of each UserLoginAsync. LoginURL, NavigationURLIsMatch and
        /// GetUserInfoByRedirectURL all branch on it, so it must stay unchanged while a login is in
        /// progress.
        /// </summary>
        protected LoginType LoginType;
        /// <summary>
        /// window, webBrowser and redirectUrl are shared by OpenLoginWeb, the navigation handlers
        /// and UserLoginAsync; each OpenLoginWeb call replaces window and webBrowser.
        /// </summary>
        Window window = null;
        WebBrowser webBrowser = null;
        /// <summary>
        /// Set by WebBrowser_Navigating when a redirect matches. UserLoginAsync treats null after
        /// the dialog closes as a failure, and clears the field once it has been used.
        /// </summary>
        Uri redirectUrl = null;
        /// <summary>
        /// 微信/支付宝登录Web H5
        /// </summary>
        protected string LoginURL
        {
            get
            {
                // Any login type other than WeChat gets the Alipay URL. Each redirect_uri goes
                // through UrlEncode, and NavigationURLIsMatch later watches for the same host
                // (WeChat) or pay server address (Alipay).
                if (LoginType == LoginType.WeChat)
                    return $"https://open.weixin.qq.com/connect/qrconnect?appid={AccountConfig.WeChatLogin_WebURL_Arg_APPID}&redirect_uri={UrlEncode("https://www.payportal.example")}&response_type=code&scope=snsapi_login&state=STATE#wechat_redirect";
                else
                    return $"https://openauth.alipay.com/oauth2/publicAppAuthorize.htm?app_id={AccountConfig.ALILogin_WebURL_Arg_APPID}&scope=auth_user&redirect_uri={UrlEncode(AccountConfig.Lantanex_PayServer_URL + "/appPay/api/authorize/callback/alipay")}";
            }
        }
        /// <summary>
        /// Holds the third-party identity: the WeChat openid or the Alipay userId. After a token
        /// login it holds the server's userId instead. It becomes User.UserName.
        /// </summary>
        protected string userKey { get; set; }
        /// <summary>
        /// 解决快速登录掉token问题
        /// </summary>
        private string accessToken { get; set; }
        public override UserAccountType AccountType => UserAccountType.Nation;
        /// <summary>
        /// Shared by every request; the timeout is in milliseconds, so each call waits up to 30
        /// seconds.
        /// </summary>
        protected RestClient restClient = new RestClient() { Timeout = 30000 };
        public NationUserAccount()
        {
            // Turns a body that can't be deserialized into an error response, which IsResultOK
            // rejects through ErrorException.
            restClient.FailOnDeserializationError = true;
            // Restores the token written by SaveToken, so DefaultUserLoginAsync can try a token
            // login without opening the browser.
            accessToken = GetLocalDataByCurrentEnv().GetValue("token");
        }
        /// <summary>
        /// 微信公众号（网站）支持PC扫码登录
        /// </summary>
        private bool GetWeChatUserKeyByUserID(string userID)
        {
            // Exchanges the one-time code from the WeChat redirect for tokens and an openid.
            // AddParamToURL appends appid, secret and code after grant_type without escaping them.
            var request = new RestRequest(AddParamToURL(AccountConfig.WeChatLogin_AUTHURL + "?grant_type=authorization_code", new KeyValuePair<string, string>("appid", AccountConfig.WeChatLogin_WebURL_Arg_APPID), new KeyValuePair<string, string>("secret", AccountConfig.WeChatLogin_AUTHURL_Arg_Secret), new KeyValuePair<string, string>("code", userID)), Method.GET);
            // Forces the JSON deserializer whatever content type the reply carries.
            request.OnBeforeDeserialization = resp => { resp.ContentType = "application/json"; };
            var result = restClient.Get<WechatLoginJsonModel>(request);
            // Only the openid is kept; the method returns true once it is stored.
            userKey = result.Data.openid;
            return true;
        }
        public override Task<bool> UserLoginAsync()
        {
            // The login type is read first, because LoginURL and the navigation handler branch on
            // it.
            LoginType = GetLoginType.Invoke();
            CurrentLoginStatus = LoginStatus.Loading;
            // Blocks in ShowDialog until a matching redirect or the user closes the window. It
            // must run on the UI thread, since the window it creates is owned by
            // Application.Current.MainWindow.
            OpenLoginWeb(LoginURL);
            // A null redirectUrl means the window was closed before any matching redirect was
            // reached.
            if (this.redirectUrl == null)
            {
                CurrentLoginStatus = LoginStatus.Fail;
                return Task.Run(() => { return false; });
            }
            else
                return Task.Run(() =>
                {
                    // The server exchange runs on a worker thread. redirectUrl is cleared
                    // afterwards, so a later login that is cancelled isn't read as a success from
                    // the stale URL.
                    var r = GetUserInfoByRedirectURL(redirectUrl);
                    this.redirectUrl = null;
                    if (r)
                    {
                        CurrentLoginStatus = LoginStatus.Suc;
                        return r;
                    }
                    else
                    {
                        CurrentLoginStatus = LoginStatus.Fail;
                        return r;
                    }
                });
        }
        /// <summary>
        /// Logs in with the stored access token alone. The server's userId becomes both userKey and
        /// UserName, while ShowName is read from the falseName that an earlier third-party login
        /// saved.
        /// </summary>
        public bool GetUserInfoByToken()
        {
            var model = JsonModel.LantanexJsonModel.GetUserTokenLoginModel(accessToken);
            RestRequest request = new RestRequest(AccountConfig.Lantanex_PayServer_URL + "/appPay/api/user/info/tokenLogin", Method.POST, DataFormat.Json);
            request.AddJsonBody(model);
            var result = restClient.Post<LantanexWrapUserInfoJsonModel>(request);
            if (IsResultOK(result))
            {
                var data = result.Data.data;
                var isvip = data.isR;
                var date = data.timeExpire;
                userKey = data.userId;
                User = new UserInfo() { ExpiredDate = date, IsVIP = isvip, UserName = userKey, ShowName = GetFalseUserName() };
                SetUserCache();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shows a fixed 480x560 modal browser window centered on the main window. The Navigating
        /// handler closes it by setting DialogResult, and ShowDialog then returns true; it returns
        /// false if the user closes the window.
        /// </summary>
        private bool? OpenLoginWeb(string url)
        {
            window = new Window() { Height = 560, Width = 480, ResizeMode = ResizeMode.NoResize };
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            webBrowser = new WebBrowser();
            // Handlers are attached before Navigate, so even the first redirect is seen.
            webBrowser.Navigating += WebBrowser_Navigating;
            webBrowser.Navigated += WebBrowser_Navigated;
            window.Content = webBrowser;
            webBrowser.Navigate(url);
            return window.ShowDialog();
        }
        private string UrlEncode(string str)
        {
            StringBuilder sb = new StringBuilder();
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                // Encodes every UTF-8 byte, letters included, as % plus the byte in lowercase hex;
                // for example "a/" becomes "%61%2f".
                sb.Append(@"%" + Convert.ToString(byStr[i], 16));
            }
            return (sb.ToString());
        }
        /// <summary>
        /// For WeChat, any URL containing the redirect host matches. For Alipay, the URL must
        /// contain the pay server address and have the root path. The callback path itself
        /// therefore doesn't match, and the wait goes on until the server redirects to its root.
        /// </summary>
        private bool NavigationURLIsMatch(Uri url)
        {
            if (LoginType == LoginType.WeChat)
                return url.OriginalString.Contains($"https://www.payportal.example");
            else
            {
                var flag = url.OriginalString.Contains(AccountConfig.Lantanex_PayServer_URL) && url.AbsolutePath == "/";
                if (flag)
                    InternetSetOption(IntPtr.Zero, 42, IntPtr.Zero, 0);
                return flag;
            }
        }
        /// <summary>
        /// Appends each pair as &amp;key=value, in the order given and without escaping. The URL
        /// must already contain a ?: for example "u?a=1" plus (b,2) gives "u?a=1&amp;b=2".
        /// </summary>
        protected string AddParamToURL(string URL, params KeyValuePair<string, string>[] keyValues)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in keyValues)
            {
                sb.Append("&" + item.Key + "=" + item.Value);
            }
            return URL + sb.ToString();
        }
        private void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            // Runs after each completed navigation; SuppressScriptErrors does nothing while the
            // underlying browser object isn't there yet.
            SuppressScriptErrors(webBrowser, true);
        }
        public static void SuppressScriptErrors(WebBrowser browser, bool silent)
        {
            // Reaches the WPF WebBrowser's private _axIWebBrowser2 field by reflection and sets
            // the COM object's Silent property, which switches script error dialogs off or on. It
            // returns without effect if the field or the object is missing.
            var fi = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fi == null)
                return;
            var browserObj = fi.GetValue(browser);
            if (browserObj == null)
                return;
            browserObj.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, browserObj, new object[] { silent });
        }
        private bool IsResultOK<T>(IRestResponse<T> restResponse)
        {
            // Accepts a response only with HTTP 200, no transport or deserialization error and
            // non-null Data. If T has a public succ property, its value's text must also parse as
            // true. The wrapper models, which have only data, pass on the first checks alone.
            if (restResponse.StatusCode == HttpStatusCode.OK && restResponse.ErrorException == null && restResponse.Data != null)
            {
                var succInfo = typeof(T).GetProperty("succ");
                if (succInfo != null)
                {
                    bool flag;
                    if (Boolean.TryParse(succInfo.GetValue(restResponse.Data).ToString(), out flag) && flag)
                        return true;
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取特权描述
        /// </summary>
        public override Task<bool> GetAllPrivilegeItem()
        {
            // The task is created cold and started before it is returned, so callers never get an
            // unstarted task.
            var task = new Task<bool>(() =>
            {
                CurrentLPrivilegeStatus = PrivilegeStatus.Loading;
                var model = LantanexJsonModel.GetPriceItemModel();
                RestRequest request = new RestRequest(AccountConfig.Lantanex_PayServer_URL + "/appPay/api/pay/price/getPrice", Method.POST, DataFormat.Json);
                request.AddJsonBody(model);
                var result = restClient.Post<LantanexWrapPrivilegeJsonModel>(request);
                if (IsResultOK(result))
                {
                    var data = result.Data;
                    // Each price entry becomes a PrivilegeItem. Price is the decimal's text, and
                    // VIPType is the buyCount, which GetPurchaseQRCode sends back. The array is
                    // sorted with PrivilegeItem's default comparer.
                    Privileges = data.data.Select(v => new PrivilegeItem() { Key = v.functionId, Price = v.price.ToString(), DigitalPrice = v.price, Title = v.subject, VIPType = v.buyCount }).OrderBy(v => v).ToArray();
                    CurrentLPrivilegeStatus = PrivilegeStatus.Suc;
                    return true;
                }
                CurrentLPrivilegeStatus = PrivilegeStatus.Fail;
                return false;
            });
            task.Start();
            return task;
        }
        public override Task<PayResult> Purchase(PrivilegeItem privilegeItem)
        {
            // The payment method comes from GetPayType and is separate from the login type, though
            // both use the LoginType enum.
            var appPayType = GetPayType.Invoke();
            return Purchase(privilegeItem, appPayType);
        }
        private Task<PayResult> Purchase(PrivilegeItem privilegeItem, LoginType payType)
        {

            return Task.Run(() =>
            {
                // GetPurchaseQRCode returns an empty string on any failed response, and that gives
                // IsSuccess false. Otherwise the code string is passed on in SuccessMessage.
                var CODEstring = GetPurchaseQRCode(privilegeItem, payType);
                if (string.IsNullOrEmpty(CODEstring))
                    return new PayResult() { IsSuccess = false, UserAccountType = AccountType };
                else
                    return new PayResult() { IsSuccess = true, UserAccountType = AccountType, SuccessMessage = CODEstring };
            });
        }
        protected void SaveToken(string value)
        {
            // Blank values are ignored, so a response without a token keeps the stored one.
            // Otherwise the value goes into memory and into the local "token" entry that the
            // constructor reads.
            if (!string.IsNullOrWhiteSpace(value))
            {
                if (value != accessToken)
                    accessToken = value;
                GetLocalDataByCurrentEnv().SetValue("token", value);
            }
        }
        protected bool GetUserInfo(LantanexJsonModel lantanexJsonModel)
        {
            // Posts a third-party login model. On success it stores the returned token and the
            // server userId. User gets userKey as UserName and the server userId as ShowName, the
            // same value that a later token login restores through GetFalseUserName.
            RestRequest request = new RestRequest(AccountConfig.Lantanex_PayServer_URL + "/appPay/api/user/info/threePartiesLogin", Method.POST, DataFormat.Json);
            request.AddJsonBody(lantanexJsonModel);
            var result = restClient.Post<LantanexWrapUserInfoJsonModel>(request);
            if (IsResultOK(result))
            {
                var data = result.Data;
                var userID = data.data.userId;
                var isvip = data.data.isR;
                var date = data.data.timeExpire;
                SaveToken(data.data.accessToken);
                SaveFalseUserName(data.data.userId);
                User = new UserInfo() { ExpiredDate = date, IsVIP = isvip, UserName = userKey, ShowName = userID };
                SetUserCache();
                return true;
            }
            return false;
        }
        private string GetFalseUserName()
        {
            return GetLocalDataByCurrentEnv().GetValue("falseName");
        }
        private void SaveFalseUserName(string falseUserName)
        {
            GetLocalDataByCurrentEnv().SetValue("falseName", falseUserName);
        }
        protected string GetPurchaseQRCode(PrivilegeItem privilegeItem, LoginType userAccountType)
        {
            // Builds the order from User.UserName and the item's price, title and VIPType. VIPType
            // must have a value, or .Value throws. WeChat orders drop attach and Alipay orders
            // drop body before they are posted to the matching endpoint.
            var model = LantanexJsonModel.GetPayQRCodeModel(User.UserName, privilegeItem.Price, privilegeItem.Title + "-" + AccountConfig.Lantanex_ChannelName, privilegeItem.VIPType.Value);
            string url = null;
            if (userAccountType == LoginType.WeChat)
            {
                model.attach = null;
                url = AccountConfig.Lantanex_PayServer_URL + "/appPay/api/weixin/order/getQrCode";
            }
            else
            {
                model.body = null;
                url = AccountConfig.Lantanex_PayServer_URL + "/appPay/api/alipay/order/getQrCode";
            }
            RestRequest request = new RestRequest(url, Method.POST, DataFormat.Json);
            request.AddJsonBody(model);
            var result = restClient.Post<LantanexWrapPurchaseJsonModel>(request);
            if (IsResultOK(result))
            {
                // Prefers code_url and falls back to qr_code when code_url is null.
                if (result.Data.data.code_url == null)
                    return result.Data.data.qr_code;
                return result.Data.data.code_url;
            }
            return string.Empty;
        }
        protected bool GetUserInfoByRedirectURL(Uri URL)
        {
            // WeChat: the redirect's code is first exchanged for an openid, which is then sent to
            // the server. Alipay: the redirect already carries userId, which is sent directly. A
            // missing parameter returns false without any request.
            if (LoginType == LoginType.WeChat)
            {
                var code3rdUserPrimaryKey = Get3rdUserPrimaryKeyValueByName(URL, "code");
                if (code3rdUserPrimaryKey != null)
                {
                    if (GetWeChatUserKeyByUserID(code3rdUserPrimaryKey))
                    {
                        var weChatModel = JsonModel.LantanexJsonModel.GetWechatUserInfoModel(userKey);
                        return GetUserInfo(weChatModel);
                    }
                }

                return false;
            }
            else
            {
                userKey = Get3rdUserPrimaryKeyValueByName(URL, "userId");
                if (userKey != null)
                {
                    var aliModel = JsonModel.LantanexJsonModel.GetALIUserInfoModel(userKey);
                    return GetUserInfo(aliModel);
                }
                return false;
            }
        }
        protected string Get3rdUserPrimaryKeyValueByName(Uri URL, string PrimaryKeyName)
        {
            // Takes the first query pair whose name matches case-insensitively and that has
            // exactly one '='. For "?code=ab12&state=STATE" and the name "CODE" it returns "ab12".
            // A pair like "code=a=b" is skipped, no match returns null, and the value stays
            // escaped as it appears in the query.
            var str_Code = URL.Query.Replace("?", "").Split('&').FirstOrDefault(v =>
              {
                  if (!string.IsNullOrWhiteSpace(v))
                  {
                      var resultArray = v.Split('=');
                      if (resultArray.Length == 2 && resultArray[0].Equals(PrimaryKeyName, StringComparison.OrdinalIgnoreCase))
                          return true;
                  }
                  return false;
              });
            if (str_Code == null)
                return null;
            return str_Code.Split('=')[1];
        }
        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Runs for every navigation, including redirects inside the page. The first matching
            // URL is stored, the dialog is closed, and the handler detaches itself; HasValue
            // guards against setting DialogResult twice.
            if (NavigationURLIsMatch(e.Uri))
            {
                redirectUrl = e.Uri;
                if (!window.DialogResult.HasValue)
                {
                    window.DialogResult = true;
                    webBrowser.Navigating -= WebBrowser_Navigating;
                }
            }
        }

        public override bool UserLogoutAsync()
        {
            // Clears the token, display name and cached UserInfo from local data as well as from
            // memory, reports Fail, and always returns true without waiting.
            accessToken = null;
            GetLocalDataByCurrentEnv().SetValue("token", "");
            GetLocalDataByCurrentEnv().SetValue("falseName", "");
            GetLocalDataByCurrentEnv().SetValue("UserInfo", null);
            userKey = null;
            User = null;
            CurrentLoginStatus = LoginStatus.Fail;
            return true;
        }
        public override Task<bool> DefaultUserLoginAsync(bool useCache = true)
        {
            UserInfo userInfo = GetUserCache();
            // A cached UserInfo is reused without a network call when useCache is true and it is
            // younger than 7 days: one updated 6.5 days ago is used, one updated 7 days ago is
            // not.
            if (userInfo != null && (DateTime.Now - userInfo.UpdateDate).TotalDays < 7 && useCache)
            {
                User = userInfo;
                return Task.Run(() =>
                {
                    CurrentLoginStatus = LoginStatus.Loading;
                    // Both statuses are raised in order, Loading then Suc, from the worker thread.
                    CurrentLoginStatus = LoginStatus.Suc;
                    return true;
                });
            }
            else
                return Task.Run(() =>
                {
                    CurrentLoginStatus = LoginStatus.Loading;
                    // With no stored token, or with a failed token login, the result is Fail.
                    if (!string.IsNullOrWhiteSpace(accessToken))
                    {
                        var r = GetUserInfoByToken();
                        if (r)
                        {
                            CurrentLoginStatus = LoginStatus.Suc;
                            return r;
                        }
                    }
                    CurrentLoginStatus = LoginStatus.Fail;
                    return false;
                });
        }
        /// <summary>
        /// 结束WebBrowser的会话，以达到自动化登陆的效果,解决“操作超时，请重试”的问题
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);
    }
}
