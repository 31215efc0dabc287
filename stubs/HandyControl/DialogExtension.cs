// Stand-in for HandyControl's HandyControl.Tools.Extension: a dialog's view model, and the extensions that set it up and await its result.
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        public static Dialog Initialize<TViewModel>(this Dialog dialog, Action<TViewModel> configure)
        {
            if ((dialog.Content as FrameworkElement)?.DataContext is TViewModel viewModel)
            {
                configure(viewModel);
            }
            return dialog;
        }

        public static Task<T> GetResultAsync<T>(this Dialog dialog)
        {
            var completion = new TaskCompletionSource<T>();
            var viewModel = (dialog.Content as FrameworkElement)?.DataContext as IDialogResultable<T>;
            dialog.Window.Closed += (s, e) => completion.TrySetResult(viewModel == null ? default(T) : viewModel.Result);
            if (viewModel != null)
            {
                viewModel.CloseAction = dialog.Window.Close;
            }
            return completion.Task;
        }
    }
}
