/*
 * Picks a culture name and loads the matching resource dictionary from /Resources/Globalization/.
 * LoadLanguage merges that dictionary into application resources, and GetValue reads a single key
 * from it. Both use the cached Getlanguage, and the region suffix is stripped, so "zh-CN" loads
 * zh.xaml. If loading throws, LoadLanguage falls back to en.xaml.
 */
using System;
using System.Windows;

namespace EasyPay.Utils
{
    public class LanguageHelper
    {
        /// <summary>
        /// Caches the current thread's culture name on first read. A blank result, such as the
        /// invariant culture's empty name, is looked up again on every read.
        /// </summary>
        public static string Getlanguage
        {
            get
            {
                if (string.IsNullOrWhiteSpace(getLanguage))
                {
                    try
                    {
                        getLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                    }
                    catch 
                    {
                        getLanguage = null;
                    }                    
                }

                return getLanguage;
            }
            private set 
            {
                getLanguage = value;
            }

        }

        static string getLanguage;

        public static void LoadLanguage()
        {
            // Any failure inside the try, including a missing dictionary file, is handled by
            // loading en.xaml.
            ResourceDictionary resourceDictionary=null;
            try
            {
                string language = Getlanguage;

                if (string.IsNullOrWhiteSpace(language))
                {
                    // In the blank case the UI culture is forced to en-us, but the file name is
                    // taken from CurrentCulture.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-us");
                    var culture = System.Globalization.CultureInfo.CurrentCulture;
                    resourceDictionary = Application.LoadComponent(new Uri("/Resources/Globalization/" + culture.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    // Caches the culture name so that later calls take the other branch.
                    Getlanguage = culture.Name;
                }
                else
                {
                    language = GetLanguage(language);
                    resourceDictionary = Application.LoadComponent(new Uri("/Resources/Globalization/" + language+ ".xaml", UriKind.Relative)) as ResourceDictionary;
                }
            }
            catch 
            {
                resourceDictionary = Application.LoadComponent(new Uri("/Resources/Globalization/en.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            // Adds a new merged dictionary on every call, so repeated calls stack dictionaries;
            // the last one added wins lookups.
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        /// <summary>
        /// Loads the dictionary fresh on every call and scans its keys for an exact string match.
        /// Failures are swallowed and leave the result empty.
        /// </summary>
        public static string GetValue(string key)
        {
            var result = string.Empty;
            string language = Getlanguage;

            ResourceDictionary resourceDictionary = null;
            try
            {
                if (string.IsNullOrWhiteSpace(language))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-us");
                    var culture = System.Globalization.CultureInfo.CurrentCulture;
                    resourceDictionary = Application.LoadComponent(new Uri("/Resources/Globalization/" + culture.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    Getlanguage = culture.Name;
                }
                else
                {
                    language = GetLanguage(language);

                    resourceDictionary = Application.LoadComponent(new Uri("/Resources/Globalization/" + language + ".xaml", UriKind.Relative)) as ResourceDictionary;

                    // Comparing k.ToString() lets non-string keys match their text form.
                    foreach (var k in resourceDictionary.Keys)
                    {
                        if (k.ToString() == key)
                        {
                            result = resourceDictionary[key].ToString();
                            break;
                        }
                    }
                }
            }
            catch 
            {
            }
            

            return result;
        }

        /// <summary>
        /// Keeps the part before the first hyphen, so "en-US" becomes "en" and "fr" stays "fr". A
        /// null input throws inside the try and yields "en".
        /// </summary>
        public static string GetLanguage(string lang)
        {
            try
            {
                return lang.Split('-')[0];
            }
            catch 
            {
                return "en";
            }
        }
    }
}
