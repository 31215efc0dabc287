/*
 * Stores values in the application's Settings and saves after every write. Keys must be defined
 * setting properties; a removed key holds an empty string, not null.
 */
using EasyPay.Properties;

namespace EasyPay.Tool
{
    public class Win32LocalData:LocalData
    {
        public string GetValue(string key)
        {
            return Settings.Default[key]?.ToString();
        }

        public void RemoveValue(string key)
        {
            Settings.Default[key] = string.Empty;
            Settings.Default.Save();
        }

        public void SetValue(string key, string value)
        {
            Settings.Default[key] = value;
            Settings.Default.Save();
        }
    }
}
