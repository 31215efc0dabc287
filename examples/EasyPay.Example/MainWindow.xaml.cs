/*
 * Closing asks first through a SureLeave dialog. The close is cancelled before awaiting, because
 * it would go ahead once the handler returns. A true answer sets leave and calls Close again,
 * which then passes.
 */
using System.ComponentModel;
using System.Windows;
using EasyPay.View;
using HandyControl.Controls;
using HandyControl.Tools.Extension;

namespace EasyPay.Example
{
    public partial class MainWindow : System.Windows.Window
    {
        bool leave;

        public MainWindow()
        {
            InitializeComponent();
        }

        protected override async void OnClosing(CancelEventArgs e)
        {
            if (leave)
                return;
            e.Cancel = true;
            leave = await Dialog.Show<SureLeave>(nameof(MainWindow)).GetResultAsync<bool>();
            if (leave)
                Close();
        }
    }
}
