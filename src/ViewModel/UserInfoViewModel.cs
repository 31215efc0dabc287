/*
 * Account panel model that mirrors DefaultAccount's login status, VIP flag and user details. It
 * refreshes them on the UI dispatcher whenever the login status changes. The visibility flags
 * combine that status with the platform: win32 offers a WeChat or AliPay login popup and an exit
 * button, and uwp offers a reload button. Commands log out or open the buy-VIP dialog.
 */
using EasyPay.Model;
using EasyPay.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System.Windows;

namespace EasyPay.ViewModel
{
    public class UserInfoViewModel : ViewModelBase
    {
        private bool isVIP;
        private Platform currentPlatform;
        private LoginStatus loginStatus;
        private EasyPay.Model.UserInfo userInfo;

        /// <summary>
        /// Also raises BuyVipButtonContent, whose text depends on it.
        /// </summary>
        public bool IsVIP
        {
            get => isVIP;
            set
            {
                Set(nameof(IsVIP), ref isVIP, value);
                RaisePropertyChanged(() => BuyVipButtonContent);
            }
        }

        public Platform CurrentPlatform
        {
            get => currentPlatform;
            // Raises no notification, so the platform-dependent flags pick it up only when they
            // are raised again or first bound.
            set
            {
                currentPlatform = value;
            }
        }

        public LoginStatus UserLoginStatus
        {
            get => loginStatus;
            set
            {
                // Set raises UserLoginStatus only when the value changes, but the dependent flags
                // are raised on every assignment.
                Set(nameof(UserLoginStatus), ref loginStatus, value);
                RaisePropertyChanged(() => IsShowCircleProgress);
                RaisePropertyChanged(() => IsShowWeChatAndAliLoginPopup);
                RaisePropertyChanged(() => IsShowReloadButton);
                RaisePropertyChanged(() => IsShowUserInfo);
            }
        }

        public bool IsShowCircleProgress
        {
            get => UserLoginStatus == LoginStatus.Loading;
        }

        /// <summary>
        /// On failure win32 shows the login popup, while uwp shows the reload button instead.
        /// </summary>
        public bool IsShowWeChatAndAliLoginPopup
        {
            get => UserLoginStatus == LoginStatus.Fail && CurrentPlatform == Platform.win32;
        }

        public bool IsShowReloadButton
        {
            get => UserLoginStatus == LoginStatus.Fail && CurrentPlatform == Platform.uwp;
        }

        public bool IsShowExitButton
        {
            get => CurrentPlatform == Platform.win32;
        }

        public bool IsShowUserInfo
        {
            get => UserLoginStatus == LoginStatus.Suc;
        }

        /// <summary>
        /// The renewal text is shown to VIP users and the upgrade text to everyone else.
        /// </summary>
        public string BuyVipButtonContent
        {
            get
            {
                return IsVIP ? "续费" : "升级";
            }
        }

        public RelayCommand LogoutCommand { get; set; }
        public RelayCommand BuyVipCommand { get; set; }

        public EasyPay.Model.UserInfo UserInfo
        {
            get => userInfo;
            set => Set(nameof(UserInfo), ref userInfo, value);
        }

        public UserInfoViewModel()
        {
            // Reads the current state before subscribing; later changes arrive through the event.
            GetUserAccountMessage();
            UserAccountHelper.DefaultAccount.CurrentLoginStatusChanged += DefaultAccount_CurrentLoginStatusChanged;
            BuyVipCommand = new RelayCommand(OnBuyVipCommand);
            LogoutCommand = new RelayCommand(Logout);
            CurrentPlatform = UserAccountHelper.DefaultAccount.CurrentPlatform;
        }

        /// <summary>
        /// Status is checked before User is touched, so User is read only after a successful login.
        /// UserInfo is rebuilt only on success; other statuses leave the previous value, which only
        /// Logout clears.
        /// </summary>
        public void GetUserAccountMessage()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(delegate
            {
                UserLoginStatus = UserAccountHelper.DefaultAccount.CurrentLoginStatus;
                if (UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.Suc && UserAccountHelper.DefaultAccount.User.IsVIP)
                {
                    IsVIP = true;
                }
                else
                {
                    IsVIP = false;
                }

                if(UserLoginStatus == LoginStatus.Suc)
                {
                    UserInfo = new Model.UserInfo()
                    {
                        Name = UserAccountHelper.DefaultAccount.User.ShowName,
                        IsVIP = UserAccountHelper.DefaultAccount.User.IsVIP,
                        ExpireDate = UserAccountHelper.DefaultAccount.User.ExpiredDate,
                    };
                }
            });
        }

        private void DefaultAccount_CurrentLoginStatusChanged(LoginStatus loginStatus)
        {
            GetUserAccountMessage();
        }

        private void Logout()
        {
            // Clears the display at once, before any logout call; the status update arrives later
            // through the event.
            UserInfo = null;
            if (UserLoginStatus == LoginStatus.Suc)
            {
                // Not awaited, so this method returns before logout completes.
                UserAccountHelper.DefaultAccount.UserLogoutAsync();
            }
        }

        private void OnBuyVipCommand()
        {
            // Opens the buy-VIP dialog in the default host token and does not wait for its result.
            Dialog.Show<BuyVIP>("").GetResultAsync<object>();
        }
    }
}
