/*
 * Code-behind for the user info view; it binds the view to a new UserInfoViewModel when
 * constructed.
 */
using EasyPay.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EasyPay.View
{
    /// <summary>
    /// UserInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfo : UserControl
    {
        public UserInfo()
        {
            InitializeComponent();
            DataContext = new UserInfoViewModel();
        }
    }
}
