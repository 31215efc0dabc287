/*
 * Payment QR dialog model for one Privilege. Loading the view starts a WeChat payment by default;
 * the AliPay and WeChat commands set the pay type, request a purchase, and render the returned
 * SuccessMessage as a QR image or show a disconnect state. Closing refreshes the account and
 * reports the purchase with the user's new VIP flag.
 */
using EasyPay.Model;
using EasyPay.Tool;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using QRCoder;
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using static QRCoder.QRCodeGenerator;

namespace EasyPay.ViewModel
{
    public class QRCodeViewModel : ViewModelBase, IDialogResultable<object>
    {
        /// <summary>
        /// Must be set before the view loads; BuyVIPViewModel sets it in Initialize before the
        /// dialog is shown.
        /// </summary>
        public PrivilegeItem Privilege { get; set; }

        bool isShowDisconnect;
        bool isShowProgressBar;
        BitmapImage qr;
        /// <summary>
        /// Records the last channel chosen, which OnClose passes on to NotifyPurchased.
        /// </summary>
        public string PayChannel { get; set; }

        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        public RelayCommand AliPayCommand { get; set; }
        public RelayCommand WechatCommand { get; set; }

        public bool IsShowDisconnect
        {
            get => isShowDisconnect;
            set
            {
                Set(nameof(IsShowDisconnect), ref isShowDisconnect, value);
            }
        }

        public object Result { get; set; }
        public Action CloseAction { get; set; }

        public bool IsShowProgressBar
        {
            get
            {
                return isShowProgressBar;
            }
            set
            {
                Set(nameof(IsShowProgressBar), ref isShowProgressBar, value);
            }
        }

        public BitmapImage QR
        {
            get
            {
                return qr;
            }
            set
            {
                Set(nameof(QR), ref qr, value);
            }
        }

        public void Loaded()
        {
            //等页面加载成功后执行
            OnWechat();
        }

        public QRCodeViewModel()
        {
            CloseCommand = new RelayCommand(OnClose);
            AliPayCommand = new RelayCommand(OnAliPay);
            WechatCommand = new RelayCommand(OnWechat);
            LoadedCommand = new RelayCommand(Loaded);
        }

        /// <summary>
        /// Closes first, then awaits a refresh of the account so that User.IsVIP reflects any
        /// payment made. It reports the price in hundredths, so a DigitalPrice of 30 is sent as
        /// 3000, and a null VIPType is sent as 0. The two branches differ only in the final flag.
        /// </summary>
        public async void OnClose()
        {
            Result = null;
            CloseAction?.Invoke();
            await UserAccountHelper.DefaultAccount.DefaultUserLoginAsync(false);
            
            var account = UserAccountHelper.DefaultAccount as BaseUserAccount;
            if (UserAccountHelper.DefaultAccount.User.IsVIP)
            {
                account.NotifyPurchased((int)(Privilege.DigitalPrice * 100), "CNY", Privilege.VIPType.GetValueOrDefault(), PayChannel, null, true);
            }
            else
            {
                account.NotifyPurchased((int)(Privilege.DigitalPrice * 100), "CNY", Privilege.VIPType.GetValueOrDefault(), PayChannel, null, false);
            }

        }

        /// <summary>
        /// The progress bar stays up for the whole purchase request; ProcessResult then sets the
        /// image or the disconnect state.
        /// </summary>
        public async void OnAliPay()
        {
            PayChannel = "alipay";
            IsShowProgressBar = true;
            // The pay type must be set before Purchase, which reads it for the win32 flow.
            UserAccountHelper.DefaultAccount.SetWin32PayType(() => LoginType.ALI);
            ProcessResult(await UserAccountHelper.DefaultAccount.Purchase(Privilege));
            IsShowProgressBar = false;
        }

        public async void OnWechat()
        {
            PayChannel = "wechat";
            IsShowProgressBar = true;
            UserAccountHelper.DefaultAccount.SetWin32PayType(() => LoginType.WeChat);
            ProcessResult(await UserAccountHelper.DefaultAccount.Purchase(Privilege));
            IsShowProgressBar = false;
        }

        /// <summary>
        /// On success the returned message becomes the QR content; on failure the old image is
        /// cleared so that a stale code cannot be scanned.
        /// </summary>
        public void ProcessResult(PayResult payResult)
        {
            if (payResult.IsSuccess)
            {
                IsShowDisconnect = false;
                QR = Code(payResult.SuccessMessage, 5, 4);
            }
            else
            {
                IsShowDisconnect = true;
                QR = null;
            }            
        }

        /// <summary>
        /// Builds a QR code with low error correction and UTF-8 encoding at the requested version.
        /// GetGraphic draws pixel-sized black modules on white with quiet zones. A version 5 code
        /// has 37 modules plus 4 quiet modules on each side, which is 45; at 4 pixels each that
        /// gives a 180-pixel image.
        /// </summary>
        public static BitmapImage Code(string msg, int version, int pixel)
        {
            var qrCodeData = new QRCodeGenerator().CreateQrCode(msg, ECCLevel.L, true, true, EciMode.Utf8, version);
            var qrCode = new QRCoder.QRCode(qrCodeData);
            return qrCode.GetGraphic(pixel, Color.Black, Color.White, null, 32, 2, true).ToBitmapImage();
        }
    }
}
