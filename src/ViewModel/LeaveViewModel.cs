/*
 * Leave-confirmation dialog model: each button stores its choice in Result and closes through the
 * CloseAction supplied by the dialog host.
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
    public class LeaveViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// Text bound in the view; Set raises the change notification only when the value differs.
        /// </summary>
        string permanentMember;
        public string PermanentMember
        {
            get => permanentMember;
            set => Set(nameof(PermanentMember), ref permanentMember, value);
        }
        public RelayCommand StayCommand { get; set; }
        public RelayCommand LeaveCommand { get; set; }

        //false : stay true : leave
        public bool Result { get; set; }
        /// <summary>
        /// Assigned by the dialog host; the null-conditional calls keep the commands harmless when
        /// none is set.
        /// </summary>
        public Action CloseAction { get; set; }

        public LeaveViewModel()
        {
            StayCommand = new RelayCommand(Stay);
            LeaveCommand = new RelayCommand(Leave);
        }

        void Stay()
        {
            Result = false;
            CloseAction?.Invoke();
        }

        void Leave()
        {
            Result = true;
            CloseAction?.Invoke();
        }
    }
}
