/*
 * Tests NationUserAccount's plan list, redirect sign-in, QR code purchase and cached sign-in
 * against a PayServer on a free loopback port. Before each test the constructor starts that server
 * and initializes UserAccountHelper with the server's package name and key. It also points
 * AccountConfig's pay server and WeChat token URLs at the server, then signs out so no saved token
 * or user info is left. RedirectedAccount stands in for the browser's return from the sign-in
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EasyPay.Tool;
using Xunit;

namespace EasyPay.Tests
{
    public class NationUserAccountTests : IDisposable
    {
        const string PackageName = "com.example.easypay";
        const string AuthKey = "TEST_AUTH_KEY";
        readonly PayServer.PayServer server;
        readonly LocalData localData = LocalDataFactory.GetLocalDataByCurrentEnv();

        /// <summary>
        /// The account after the browser's redirect: the step that follows OpenLoginWeb.
        /// </summary>
        class RedirectedAccount : NationUserAccount
        {
            public bool SignIn(LoginType loginType, string redirectURL)
            {
                // LoginType is set first: an Alipay redirect is read by its userId parameter and a
                // WeChat one by its code, and a URL without it fails.
                LoginType = loginType;
                return GetUserInfoByRedirectURL(new Uri(redirectURL));
            }

            public void SetUser(string userName)
            {
                // A bare user the server does not know, used to check that Purchase then fails.
                User = new UserInfo() { UserName = userName };
            }
        }

        public NationUserAccountTests()
        {
            // Binding to port 0 lets the system pick a free port, and the listener is stopped at
            // once so the server can take it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new PayServer.PayServer($"http://127.0.0.1:{port}/", PackageName, AuthKey);
            UserAccountHelper.Initialize("ALI_APP_ID", PackageName, AuthKey, "test");
            AccountConfig.Lantanex_PayServer_URL = $"http://127.0.0.1:{port}";
            AccountConfig.WeChatLogin_AUTHURL = $"http://127.0.0.1:{port}/sns/oauth2/access_token";
            new NationUserAccount().UserLogoutAsync();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task PlansAreSortedByPriceAndRefusedWithAnotherKey()
        {
            var account = new NationUserAccount();
            var statuses = new List<PrivilegeStatus>();
            account.CurrentPrivilegeStatusChanged += statuses.Add;

            Assert.True(await account.GetAllPrivilegeItem());
            // Plans are expected ordered by price, which for this server gives VIP types 7, 1, 3,
            // 12, 13 in turn.
            Assert.Equal(new[] { 7, 1, 3, 12, 13 }, account.Privileges.Select(v => v.VIPType.Value));
            Assert.Equal(new[] { PrivilegeStatus.Loading, PrivilegeStatus.Suc }, statuses);

            // Another key makes the server refuse the request; the constructor restores the right
            // key before the next test.
            UserAccountHelper.Initialize("ALI_APP_ID", PackageName, "ANOTHER_KEY", "test");
            Assert.False(await account.GetAllPrivilegeItem());
            Assert.Equal(PrivilegeStatus.Fail, account.CurrentLPrivilegeStatus);
        }

        [Fact]
        public void RedirectSignsInWithAlipayOrWeChatOnly()
        {
            var account = new RedirectedAccount();

            // Alipay redirect: the userId parameter becomes the user name, and a token is saved.
            Assert.True(account.SignIn(LoginType.ALI, AccountConfig.Lantanex_PayServer_URL + "/?userId=2088001"));
            Assert.Equal("2088001", account.User.UserName);
            Assert.False(account.User.IsVIP);
            var aliToken = localData.GetValue("token");
            Assert.False(string.IsNullOrEmpty(aliToken));

            // WeChat redirect: the code is exchanged at the local token URL for the user name
            // wx-CODE1, and the new token replaces the Alipay one.
            Assert.True(account.SignIn(LoginType.WeChat, "https://www.payportal.example/?code=CODE1&state=STATE"));
            Assert.Equal("wx-CODE1", account.User.UserName);
            Assert.NotEqual(aliToken, localData.GetValue("token"));

            Assert.False(account.SignIn(LoginType.ALI, AccountConfig.Lantanex_PayServer_URL + "/?state=STATE"));
            Assert.False(account.SignIn(LoginType.WeChat, "https://www.payportal.example/?state=STATE"));
        }

        [Fact]
        public async Task PurchaseGivesTheQRCodeOfThePayTypeForAKnownUserOnly()
        {
            var account = new RedirectedAccount();
            account.SignIn(LoginType.ALI, AccountConfig.Lantanex_PayServer_URL + "/?userId=2088002");
            await account.GetAllPrivilegeItem();

            // The delegate picks the pay channel, and each SuccessMessage holds the QR code path
            // for that channel.
            account.SetWin32PayType(() => LoginType.WeChat);
            var weChat = await account.Purchase(account.Privileges[0]);
            account.SetWin32PayType(() => LoginType.ALI);
            var ali = await account.Purchase(account.Privileges[0]);
            account.SetUser("unknown");
            var unknown = await account.Purchase(account.Privileges[0]);

            Assert.True(weChat.IsSuccess);
            Assert.Contains("/pay/weixin/", weChat.SuccessMessage);
            Assert.True(ali.IsSuccess);
            Assert.Contains("/pay/alipay/", ali.SuccessMessage);
            Assert.False(unknown.IsSuccess);
        }

        [Fact]
        public async Task StartSignInReadsTheCacheThenTheServerUntilLogout()
        {
            var account = new RedirectedAccount();
            account.SignIn(LoginType.ALI, AccountConfig.Lantanex_PayServer_URL + "/?userId=2088003");
            await account.GetAllPrivilegeItem();
            account.SetWin32PayType(() => LoginType.ALI);
            // VIP type 1 is the one-month plan, going by the expiry checked below.
            var payment = await account.Purchase(account.Privileges.First(v => v.VIPType == 1));
            // The last segment of the QR code path is the order to mark paid on the server.
            server.MarkPaid(payment.SuccessMessage.Split('/').Last());

            var restarted = new NationUserAccount();
            // With the default argument, sign-in comes from the user info cached before payment,
            // so the user is not VIP yet.
            Assert.True(await restarted.DefaultUserLoginAsync());
            Assert.False(restarted.User.IsVIP);
            // With false the account asks the server, which now reports the paid month: the expiry
            // starts with today plus one month.
            Assert.True(await restarted.DefaultUserLoginAsync(false));
            Assert.True(restarted.User.IsVIP);
            Assert.StartsWith(DateTime.Now.AddMonths(1).ToString("yyyy-MM-dd"), restarted.User.ExpiredDate);
            Assert.Equal(LoginStatus.Suc, restarted.CurrentLoginStatus);

            // Logout sets the status to Fail and clears the token and user info, so a new
            // account's default sign-in fails.
            Assert.True(restarted.UserLogoutAsync());
            Assert.Equal(LoginStatus.Fail, restarted.CurrentLoginStatus);
            Assert.True(string.IsNullOrEmpty(localData.GetValue("token")));
            Assert.True(string.IsNullOrEmpty(localData.GetValue("UserInfo")));
            Assert.False(await new NationUserAccount().DefaultUserLoginAsync());
        }
    }
}
