/*
 * Code-behind for the leave confirmation border; it binds the border to a new SureLeaveViewModel.
 */
using EasyPay.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EasyPay.View
{
    /// <summary>
    /// SureLeave.xaml 的交互逻辑
    /// </summary>
    public partial class SureLeave : Border
    {
        public SureLeave()
        {
            InitializeComponent();
            DataContext = new SureLeaveViewModel();
        }
    }
}
