/*
 * Code-behind for the login dialog view, which binds itself to a fresh UserLoginViewModel.
 */
using EasyPay.Tool;
using HandyControl.Controls;
using QRCoder;
using System.Windows;
using System.Windows.Controls;

namespace EasyPay.View
{
    /// <summary>
    /// UserLogin.xaml 的交互逻辑
    /// </summary>
    public partial class UserLogin : System.Windows.Controls.UserControl
    {
        public UserLogin()
        {
            InitializeComponent();
            // Each control instance gets its own view model, so dialog results are not shared
            // between openings.
            DataContext = new ViewModel.UserLoginViewModel();
        }
    }
}
