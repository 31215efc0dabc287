/*
 * Win32 login dialog model: a button picks the login type and starts a login; on success it sets
 * Result true and closes, and on failure the dialog stays open. CloseCommand closes with Result
 * left false.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace EasyPay.ViewModel
{
    public class UserLoginViewModel : IDialogResultable<bool>
    {
        public RelayCommand CloseCommand { get; set; }
        public RelayCommand AliPayCommand { get; set; }
        public RelayCommand WechatCommand { get; set; }
        public bool Result { get; set; }
        public Action CloseAction { get; set; }

        public UserLoginViewModel()
        {
            CloseCommand = new RelayCommand(OnClose);
            AliPayCommand = new RelayCommand(OnAliPay);
            WechatCommand = new RelayCommand(OnWechat);
        }

        public void OnClose()
        {
            CloseAction?.Invoke();
        }

        public async void OnAliPay()
        {
            // The login type must be set before UserLoginAsync, which reads it.
            UserAccountHelper.DefaultAccount.SetWin32LoginType(() => LoginType.ALI);
            if (await UserAccountHelper.DefaultAccount.UserLoginAsync())
            {
                Result = true;
                CloseAction?.Invoke();
            }
        }

        public async void OnWechat()
        {
            UserAccountHelper.DefaultAccount.SetWin32LoginType(() => LoginType.WeChat);
            if (await UserAccountHelper.DefaultAccount.UserLoginAsync())
            {
                Result = true;
                CloseAction?.Invoke();
            }
        }
    }
}
