/*
 * Stay-or-leave dialog model without change notification: each command sets Result (true means
 * leave) and closes through the host's CloseAction.
 */
using EasyPay.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Windows;

namespace EasyPay.ViewModel
{
    /// <summary>
    /// Does not derive from ViewModelBase, so Result changes are seen only when the host reads them
    /// after closing.
    /// </summary>
    public class SureLeaveViewModel :  IDialogResultable<bool>
    {        
        public RelayCommand StayCommand { get; set; }
        public RelayCommand LeaveCommand { get; set; }
        public bool Result { get; set; }
        public Action CloseAction { get; set; }

        public SureLeaveViewModel()
        {
            StayCommand = new RelayCommand(Stay);
            LeaveCommand = new RelayCommand(Leave);
        }

        void Stay()
        {
            //停留
            Result = false;
            CloseAction?.Invoke();
        }

        void Leave()
        {
            //离开
            Result = true;
            CloseAction?.Invoke();
        }
    }
}
