/*
 * Keeps string settings in the app's local settings container, read back as text.
 */
using System.Collections.Generic;
using Windows.Storage;

namespace EasyPay.Tool
{
    public class UWPLocalData : LocalData
    {
        public string GetValue(string key)
        {
            // A missing key gives null instead of an exception.
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
            {
                return ApplicationData.Current.LocalSettings.Values[key].ToString();
            }

            return null;
        }

        public void SetValue(string key, string value)
        {
            // An existing key is overwritten in place; a new key is added.
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
            {
                ApplicationData.Current.LocalSettings.Values[key] = value;
            }
            else
            {
                ApplicationData.Current.LocalSettings.Values.Add(key,value);
            }
        }

        public void RemoveValue(string key)
        {
            // Removing a key that is absent does nothing.
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
            {
                ApplicationData.Current.LocalSettings.Values.Remove(key);
            }
        }
    }
}
