/*
 * View model for the buy-VIP dialog, driven by the shared UserAccountHelper.DefaultAccount.
 * Handlers for the account's login and privilege status events copy the statuses on the UI
 * dispatcher, and the setters raise the derived visibility flags. Once privileges load
 * successfully, GeneratePrivilege rebuilds PurchaseItems and selects the first one. Purchase logs
 * the user in if needed, then either goes through the store (uwp) or opens a QR payment dialog
 * (win32), closing the dialog through CloseAction.
 */
using EasyPay.Model;
using EasyPay.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace EasyPay.ViewModel
{
    public class BuyVIPViewModel : ViewModelBase, IDialogResultable<object>
    {
        private Platform currentPlatform;
        private LoginStatus loginStatus;
        /// <summary>
        /// Backing field for GetPrivilegeStatus; writing it directly skips the change
        /// notifications.
        /// </summary>
        public PrivilegeStatus getPrivilegeStatus;

        /// <summary>
        /// True when the logged-in user is already VIP; Purchase then skips buying. It is re-raised
        /// only when UserLoginStatus is set.
        /// </summary>
        public bool IsShowReadyBuy
        {
            get { return UserLoginStatus == LoginStatus.Suc && UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP; }
        }

        public Platform CurrentPlatform
        {
            get => currentPlatform;
            // Raises no notification, so IsShowSubscribe reflects whatever value is present when
            // the view binds.
            set
            {
                currentPlatform = value;
            }
        }

        public LoginStatus UserLoginStatus
        {
            get => loginStatus;
            // Raises only the flags derived from it, not UserLoginStatus itself.
            set
            {
                loginStatus = value;
                RaisePropertyChanged(() => IsShowCircleProgress);
                RaisePropertyChanged(() => IsShowReadyBuy);
            }
        }

        public PrivilegeStatus GetPrivilegeStatus
        {
            get => getPrivilegeStatus;
            set
            {
                getPrivilegeStatus = value;
                RaisePropertyChanged(() => IsShowCircleProgress);
                RaisePropertyChanged(() => IsShowReloading);
                RaisePropertyChanged(() => IsShowVIPPrivilege);
            }
        }

        public RelayCommand LoadCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }

        /// <summary>
        /// The spinner shows while either the login or the privilege fetch is still loading.
        /// </summary>
        public bool IsShowCircleProgress
        {
            get => GetPrivilegeStatus == PrivilegeStatus.Loading || UserLoginStatus == LoginStatus.Loading;
        }

        public bool IsShowReloading
        {
            get => GetPrivilegeStatus == PrivilegeStatus.Fail;
        }

        public bool IsShowVIPPrivilege
        {
            get => GetPrivilegeStatus == PrivilegeStatus.Suc;
        }

        public bool IsShowSubscribe
        {
            get => CurrentPlatform == Platform.win32;
        }

        /// <summary>
        /// Set true while Purchase runs so that CanPurchase returns false and the button cannot
        /// start a second purchase.
        /// </summary>
        bool purchaseDoubleClickPrevent;

        public bool PurchaseDoubleClickPrevent
        {
            get => purchaseDoubleClickPrevent;
            set
            {
                purchaseDoubleClickPrevent = value;
                // Null-conditional because the constructor can reach this path before
                // PurchaseCommand exists.
                PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }
        public RelayCommand PurchaseCommand { get; set; }

        PurchaseItem selectedPurchaseItem;

        public PurchaseItem SelectedPurchaseItem
        {
            get => selectedPurchaseItem;
            set
            {
                // The command's enabled state depends on a selection existing, so it is re-queried
                // after every change.
                Set(nameof(SelectedPurchaseItem), ref selectedPurchaseItem, value);
                PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<PurchaseItem> PurchaseItems { get; set; } = new ObservableCollection<PurchaseItem>();

        public object Result { get; set; }
        public Action CloseAction { get; set; }

        /// <summary>
        /// CurrentPlatform is set first because GetPrivilegeMessage may call GeneratePrivilege,
        /// which branches on it. Current statuses are read before subscribing, and later changes
        /// come through the events.
        /// </summary>
        public BuyVIPViewModel()
        {
            CurrentPlatform = UserAccountHelper.DefaultAccount.CurrentPlatform;
            GetLoginMessage();
            GetPrivilegeMessage();
            UserAccountHelper.DefaultAccount.CurrentLoginStatusChanged += DefaultAccount_CurrentLoginStatusChanged;
            UserAccountHelper.DefaultAccount.CurrentPrivilegeStatusChanged += DefaultAccount_CurrentPrivilegeStatusChanged;
            PurchaseCommand = new RelayCommand(Purchase, CanPurchase);
            LoadCommand = new RelayCommand(OnLoaded);
            CloseCommand = new RelayCommand(OnClose);
        }

        /// <summary>
        /// Retries loading privileges only after an earlier failure; the new status arrives through
        /// CurrentPrivilegeStatusChanged, not through this await.
        /// </summary>
        private async void OnLoaded()
        {
            if (GetPrivilegeStatus == PrivilegeStatus.Fail)
            {
                await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem();
            }
        }

        private void DefaultAccount_CurrentPrivilegeStatusChanged(PrivilegeStatus obj)
        {
            GetPrivilegeMessage();
        }

        private void DefaultAccount_CurrentLoginStatusChanged(LoginStatus obj)
        {
            GetLoginMessage();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update on the UI thread, so the event handlers can be called
        /// from any thread.
        /// </summary>
        public void GetLoginMessage()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(delegate
            {
                UserLoginStatus = UserAccountHelper.DefaultAccount.CurrentLoginStatus;
            });
        }

        /// <summary>
        /// The items are rebuilt only when the status is Suc; other statuses leave the previous
        /// list in place.
        /// </summary>
        public void GetPrivilegeMessage()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(delegate
            {
                GetPrivilegeStatus = UserAccountHelper.DefaultAccount.CurrentLPrivilegeStatus;
                if (GetPrivilegeStatus == PrivilegeStatus.Suc)
                {
                    GeneratePrivilege();
                }
            });
        }

        /// <summary>
        /// Rebuilds PurchaseItems from the account's privileges. On uwp the price and title are
        /// used as-is. On win32 the price gets a ￥ prefix, and known VIPType values replace the
        /// title with a localized name: 1 month, 3 quarter, 7 week, 12 year, 13 "VIP_Fever". Other
        /// values keep the title. Nothing happens when Privileges is null.
        /// </summary>
        public void GeneratePrivilege()
        {
            if(UserAccountHelper.DefaultAccount.Privileges != null)
            {
                PurchaseItems.Clear();
                foreach(var privilege in UserAccountHelper.DefaultAccount.Privileges)
                {
                    if(CurrentPlatform == Platform.uwp)
                    {
                        PurchaseItems.Add(new PurchaseItem()
                        {
                            Price = privilege.Price,
                            Name = privilege.Title,
                            StoreID = privilege.Key,
                            VIPType = privilege.VIPType
                        });
                    }
                    else
                    {
                        var name = privilege.Title;
                        if (privilege.VIPType != null)
                        {
                            switch (privilege.VIPType)
                            {
                                case 1:
                                    // GetI18NString returns null when the key is not in
                                    // application resources, which leaves the name null.
                                    name = GetI18NString("VIP_Month");
                                    break;
                                case 3:
                                    name = GetI18NString("VIP_Quarter");
                                    break;
                                case 7:
                                    name = GetI18NString("VIP_Week");
                                    break;
                                case 12:
                                    name = GetI18NString("VIP_Year");
                                    break;
                                case 13:
                                    name = GetI18NString("VIP_Fever");
                                    break;                                
                            }
                            
                        }
                        PurchaseItems.Add(new PurchaseItem()
                        {
                            Price =  $"￥{privilege.Price}",
                            Name = name,
                            StoreID = privilege.Key,
                            VIPType = privilege.VIPType
                        });
                    }
                }

                // The first item is always the recommended one and becomes the selection. With an
                // empty list the selection is null and PurchaseCommand stays disabled.
                var recommand = PurchaseItems.FirstOrDefault();
                if (recommand != null)
                {
                    recommand.IsRecommand = true;
                }
                SelectedPurchaseItem = PurchaseItems.FirstOrDefault(v => v.IsRecommand);
            }
        }

        #region Purchase
        /// <summary>
        /// Logs in first if login has failed. Either path updates UserLoginStatus through the
        /// status event, so it is read again after the await. It buys only when logged in and not
        /// already VIP.
        /// </summary>
        public async void Purchase()
        {
            PurchaseDoubleClickPrevent = true;
            if (UserLoginStatus == LoginStatus.Fail)
            {
                if(CurrentPlatform == Platform.win32)
                {
                    // Shows the login dialog inside the "BuyVIP" dialog host and waits until it
                    // closes.
                    await Dialog.Show<UserLogin>("BuyVIP").Initialize<UserLoginViewModel>(v =>  { }).GetResultAsync<bool>();
                }
                else
                {
                    await UserAccountHelper.DefaultAccount.UserLoginAsync();
                }
                                
            }
            if (UserLoginStatus == LoginStatus.Suc && !IsShowReadyBuy)
            {
                // Maps the selection back to its privilege by price and store key. TrimStart
                // undoes the win32 ￥ prefix, so "￥30" matches a Price of "30".
                var privilegeItem = UserAccountHelper.DefaultAccount.Privileges.FirstOrDefault(v => v.Price == SelectedPurchaseItem.Price.TrimStart('￥') && v.Key == SelectedPurchaseItem.StoreID);
                DoPurchase(privilegeItem);
            }
            PurchaseDoubleClickPrevent = false;
        }

        /// <summary>
        /// On uwp it buys through the account; on success it closes this dialog and starts a login
        /// refresh without awaiting it. On win32 it opens the QR dialog with the chosen privilege
        /// set before display, and refreshes the account after that dialog closes.
        /// </summary>
        private async void DoPurchase(PrivilegeItem privilegeItem)
        {
            if (UserAccountHelper.DefaultAccount.CurrentPlatform == Platform.uwp)
            {
                var result = await UserAccountHelper.DefaultAccount.Purchase(privilegeItem);
                if (result.IsSuccess)
                {
                    CloseAction?.Invoke();
                    UserAccountHelper.DefaultAccount.UserLoginAsync();
                }
            }
            else
            {
                await Dialog.Show<QRCode>("BuyVIP").Initialize<QRCodeViewModel>(v =>
                {
                    v.Privilege = privilegeItem;
                }).GetResultAsync<object>();

                UserAccountHelper.DefaultAccount.DefaultUserLoginAsync(false);
            }
        }

        /// <summary>
        /// Used as the PurchaseCommand CanExecute; false with no selection or while a purchase is
        /// in progress.
        /// </summary>
        public bool CanPurchase()
        {
            return SelectedPurchaseItem != null && !PurchaseDoubleClickPrevent;
        }
        #endregion

        /// <summary>
        /// Reads strings from application-level resources, such as the dictionaries merged by
        /// LanguageHelper.LoadLanguage; returns null for a blank or unknown key.
        /// </summary>
        protected string GetI18NString(string i18NKey)
        {
            if (!string.IsNullOrWhiteSpace(i18NKey) && System.Windows.Application.Current.Resources.Contains(i18NKey))
                return System.Windows.Application.Current.Resources[i18NKey].ToString();

            return null;
        }

        public void OnClose()
        {            
            CloseAction?.Invoke();
        }
    }
}
