/*
 * Common base for account back ends. Subclasses supply login, purchase and privilege loading, and
 * report progress by assigning CurrentLoginStatus and CurrentLPrivilegeStatus, whose setters raise
 * the matching events. The platform follows the subclass's AccountType: Mircosoft counts as uwp
 * and every other type as win32. That choice decides whether ShowLoginView opens a login dialog or
 * logs in straight away. User info is cached as JSON under the key UserInfo in the current
 * environment's local data store.
 */
using System;
using System.Threading.Tasks;
using EasyPay.View;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using RestSharp;
using static EasyPay.Tool.LocalDataFactory;

namespace EasyPay
{
    public abstract class BaseUserAccount : IUserAccount
    {
        private LoginStatus currentLoginStatus;
        private PrivilegeStatus currentLPrivilegeStatus;
        /// <summary>
        /// Supplied by the host through SetWin32LoginType and SetWin32PayType; null until set.
        /// </summary>
        protected Func<LoginType> GetLoginType;
        protected Func<LoginType> GetPayType;

        public LoginStatus CurrentLoginStatus
        {
            get => currentLoginStatus;
            protected set
            {
                currentLoginStatus = value;
                // Raised on every assignment, even when the value is unchanged, so handlers see
                // repeated Loading states too.
                CurrentLoginStatusChanged?.Invoke(value);
            }
        }

        public PrivilegeStatus CurrentLPrivilegeStatus
        {
            get => currentLPrivilegeStatus;
            protected set
            {
                currentLPrivilegeStatus = value;
                CurrentPrivilegeStatusChanged?.Invoke(value);
            }
        }

        public Platform CurrentPlatform => AccountType == UserAccountType.Mircosoft ? Platform.uwp : Platform.win32;
        public event Action<LoginStatus> CurrentLoginStatusChanged;
        public event Action<PrivilegeStatus> CurrentPrivilegeStatusChanged;
        /// <summary>
        /// Arguments in the order NotifyPurchased passes them: amount, currency, vipType,
        /// payChannel, orderId, isSuccess.
        /// </summary>
        public event Action<int, string, int, string, string, bool> VipPurchased;
        public abstract UserAccountType AccountType { get; }
        public PrivilegeItem[] Privileges { get; protected set; }
        public UserInfo User { get; protected set; }

        public void SetWin32LoginType(Func<LoginType> func)
        {
            GetLoginType = func;
        }

        public void SetWin32PayType(Func<LoginType> func)
        {
            GetPayType = func;
        }

        public abstract Task<bool> UserLoginAsync();
        public abstract Task<bool> DefaultUserLoginAsync(bool useCache = true);
        public abstract Task<PayResult> Purchase(PrivilegeItem privilegeItem);
        public abstract bool UserLogoutAsync();
        public abstract Task<bool> GetAllPrivilegeItem();

        public void NotifyPurchased(int amount, string currency, int vipType, string payChannel, string orderId, bool isSuccess)
        {
            VipPurchased?.Invoke(amount, currency, vipType, payChannel, orderId, isSuccess);
        }

        protected void SetUserCache()
        {
            // Stamps the cache time before serializing, so the stored JSON records when it was
            // written; User must be non-null here.
            User.UpdateDate = DateTime.Now;
            GetLocalDataByCurrentEnv().SetValue("UserInfo", SimpleJson.SerializeObject(User));
        }

        protected UserInfo GetUserCache()
        {
            var json = GetLocalDataByCurrentEnv().GetValue("UserInfo");
            // A missing or empty entry gives null rather than a default UserInfo.
            if (string.IsNullOrEmpty(json))
                return null;
            return SimpleJson.DeserializeObject<UserInfo>(json);
        }

        public void ShowLoginView()
        {
            // Neither the dialog result nor the login task is awaited, so this returns before
            // login finishes.
            if (CurrentPlatform == Platform.win32)
                Dialog.Show<UserLogin>("").GetResultAsync<bool>();
            else
                UserLoginAsync();
        }

        public void ShowPurchaseView()
        {
            Dialog.Show<BuyVIP>("").GetResultAsync<object>();
        }
    }
}
