/*
 * Supplies localized strings to XAML and to code from key,value text resources, one per listed
 * language code. All files are read once, in the static constructor, into a dictionary keyed by
 * language. Lookups use the language part of the current thread's culture. They fall back to a
 * fixed placeholder when the language or the key is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Resources;

namespace EasyPay.View
{
    public class Lang : MarkupExtension
    {
        static Dictionary<string, Dictionary<string, string>> dict;
        static Lang()
        {
            dict = new Dictionary<string, Dictionary<string, string>>();
            string[] names = new string[] { "zh", "en", "pt", "es", "vi", "th", "de", "fr", "ru", "ko", "ja" };
            // A language whose resource fails to load is left out, so lookups for it return the
            // placeholder.
            foreach (var v in names)
            {
                try
                {
                    Dictionary<string, string> regionDict = null;
                    if (TryLoad(v, out regionDict))
                        dict.Add(v, regionDict);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Each non-empty line with a comma is split on commas: the first part is the key and the
        /// second the value, so "Hello,Bonjour,x" maps Hello to Bonjour. If the resource can't be
        /// opened, it returns false. Once the dictionary exists, an exception such as a duplicate
        /// key stops the reading, but the method still returns true with the entries read so far.
        /// </summary>
        private static bool TryLoad(string name, out Dictionary<string, string> regionDict)
        {
            regionDict = null;
            try
            {
                StreamResourceInfo sriText = Application.GetResourceStream(new Uri($"Resources/Globalization/{name}.txt", UriKind.Relative));
                regionDict = new Dictionary<string, string>();
                StreamReader reader = new StreamReader(sriText.Stream);
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (!string.IsNullOrEmpty(line) && line.Contains(","))
                    {
                        var translations = line.Split(',');
                        regionDict.Add(translations[0], translations[1]);
                    }
                }
            }
            catch (Exception)
            {
            }
            return regionDict != null;
        }
        public Lang() : base()
        {
        }
        public Lang(string key) : this()
        {
            this.Key = key;
        }
        [ConstructorArgument("key")]
        public string Key { get; private set; }

        /// <summary>
        /// Runs when the XAML is loaded and returns plain text, so a later culture change doesn't
        /// update it. "pt-BR" looks up "pt", while an invariant culture's empty name finds nothing.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            if (culture != null)
            {
                var name = culture.Name;
                var language = name.Contains("-") ? name.Split('-')[0] : name;
                if (dict.TryGetValue(language, out Dictionary<string, string> regionDict))
                {
                    if (regionDict.TryGetValue(Key, out string value))
                        return value;
                }
            }
            return "<Translation not found>";
        }
        /// <summary>
        /// Does the same lookup for calls from code, where no service provider is at hand.
        /// </summary>
        public string ProvideValue()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            if (culture != null)
            {
                var name = culture.Name;
                var language = name.Contains("-") ? name.Split('-')[0] : name;
                if (dict.TryGetValue(language, out Dictionary<string, string> regionDict))
                {
                    if (regionDict.TryGetValue(Key, out string value))
                        return value;
                }
            }
            return "<Translation not found>";
        }
    }
}
