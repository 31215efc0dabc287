/*
 * Code-behind for the QR code view; each time the control is loaded, it runs the view model's
 * LoadedCommand.
 */
using EasyPay.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EasyPay.View
{
    /// <summary>
    /// QRCode.xaml 的交互逻辑
    /// </summary>
    public partial class QRCode : UserControl
    {
        public QRCode()
        {
            InitializeComponent();
            DataContext = new QRCodeViewModel();
            Loaded += (s, e) => ((QRCodeViewModel)DataContext).LoadedCommand.Execute(null);
        }
    }
}
