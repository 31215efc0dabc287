/*
 * Code-behind for the VIP purchase view. It binds a new BuyVIPViewModel and, on button click,
 * opens SubscribeControl through HandyControl's Dialog in the container registered under the token
 * "BuyVIP".
 */
using EasyPay.Control;
using EasyPay.ViewModel;
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;

namespace EasyPay.View
{
    /// <summary>
    /// BuyVIP.xaml 的交互逻辑
    /// </summary>
    public partial class BuyVIP : UserControl
    {
        public BuyVIP()
        {
            InitializeComponent();
            DataContext = new BuyVIPViewModel();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Dialog.Show(new SubscribeControl(), nameof(BuyVIP));
        }
    }
}
