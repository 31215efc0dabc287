// Stand-in for HandyControl's HandyControl.Controls.Dialog: shows content in a modeless window owned by the application's active window.
using System.Linq;
using System.Windows;

namespace HandyControl.Controls
{
    public class Dialog
    {
        public Window Window { get; private set; }

        public object Content => Window.Content;

        public static Dialog Show<T>(string token) where T : new()
        {
            return Show(new T(), token);
        }

        /// <summary>
        /// Ignores token and opens a separate Window; HandyControl instead shows the content as an
        /// overlay inside a window found through the token.
        /// </summary>
        public static Dialog Show(object content, string token)
        {
            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(v => v.IsActive) ?? Application.Current?.MainWindow;
            var window = new Window()
            {
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner
            };
            if (owner != null && owner.IsLoaded)
            {
                window.Owner = owner;
            }
            window.Show();
            return new Dialog() { Window = window };
        }
    }
}
