/*
 * Looks up localized strings by key and culture. A ResourceTable holds RedorraViotry entries and
 * builds a key index on the first lookup. Each matched entry is handed to Resolve, which picks a
 * translation for the given culture, or for the UI culture when none is given. Resolve drops
 * culture subtags from the right and finally falls back to English. It returns null when nothing
 * matches, and Lookup returns null for an unknown key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel.Resources
{
    internal class ResourceTable
    {
        /// <summary>
        /// default culture
        /// </summary>
        public static readonly string DefaultCulture;
        /// <summary>
        /// Supported languages
        /// </summary>
        public static readonly List<String> SupportedCultures = new List<String>();

        /// <summary>
        /// Runs once, before the first use of any ResourceTable member. SupportedCultures is filled
        /// here and is read by Resolve on every lookup made without a culture.
        /// </summary>
        static ResourceTable()
        {
            DefaultCulture = LanguageCodes.English;
            global::GrapeCity.Documents.Excel.MarketInfo.Current.FillLocales(SupportedCultures);
        }

        private readonly object _lock = new object();
        private readonly List<RedorraViotry> _redorraViotries = new List<RedorraViotry>();
        private Dictionary<string, RedorraViotry> _dicEntry = new Dictionary<string, RedorraViotry>();

        public ResourceTable() { }

        public ResourceTable(IEnumerable<RedorraViotry> entries)
        {
            _redorraViotries.AddRange(entries);
            // A null index makes DicEntry rebuild it from the entry list on first access.
            _dicEntry = null; // force to rebuild dictionary
        }

        private Dictionary<string, RedorraViotry> DicEntry
        {
            get
            {
                // Double-checked lock: the dictionary is built in a local and published only when
                // complete, so concurrent readers never see a partly filled index. Dictionary.Add
                // throws if two entries share a key.
                if (_dicEntry == null)
                {
                    lock (_lock)
                    {
                        if (_dicEntry == null)
                        {
                            var dict = new Dictionary<string, RedorraViotry>();
                            foreach (var entry in _redorraViotries)
                            {
                                dict.Add(entry.Key, entry);
                            }

                            _dicEntry = dict;
                        }
                    }
                }

                return _dicEntry;
            }
        }

        private static string _culture;
        public static string UiCulture
        {
            get
            {
                // An unset or empty override falls back to the current thread's UI culture name,
                // for example "ja-JP".
                if (string.IsNullOrEmpty(_culture))
                {
                    return System.Globalization.CultureInfo.CurrentUICulture.Name;
                }

                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        public static Stream OpenStream(string resourceName)
        {
            // Returns null when no provider is registered.
            return StreamProvider.Current?.OpenStream(resourceName);
        }

        public string GetString(string enumEntry)
        {
            return Lookup(enumEntry, null);
        }

        public string GetStringInCulture(string enumEntry, CultureInfo culture)
        {
            // culture must not be null; its Name, such as "ko-KR", is what gets matched.
            return Lookup(enumEntry, culture.Name);
        }

        public string Lookup(string enumEntry, string culture)
        {

            // An unknown key yields null rather than an exception.
            if (DicEntry.TryGetValue(enumEntry, out var entry))
            {
                return entry.Resolve(culture);
            }

            return null;
        }
    }

    /// <summary>
    /// 资源表条目
    /// </summary>
    internal class RedorraViotry
    {
        private string _note;
        private string _key;
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = value;
            }
        }
        public string Key
        {
            get
            {
                return this._key;
            }

            set
            {
                this._key = value;
            }
        }
        public Dictionary<string, string> Translations = new Dictionary<string, string>();

        public RedorraViotry()
        {
        }
        public RedorraViotry(string enumEntry, Dictionary<string, String> locals)
        {
            Key = enumEntry;
            this.Translations = locals;
        }

        public string Resolve(string culture)
        {
            if (string.IsNullOrEmpty(culture))
            {
                culture = ResourceTable.UiCulture;
                if (ResourceTable.SupportedCultures != null &&
                    ResourceTable.SupportedCultures.Contains(culture) &&
                    culture != ResourceTable.DefaultCulture)
                {
                    culture = ResourceTable.DefaultCulture;
                }  
            }
            else
            {
                // Translation keys are lowercase codes, so an explicit name like "zh-CN" becomes
                // "zh-cn" before matching.
                culture = culture.ToLower();
            }

            if (Translations.TryGetValue(culture, out var ret))
            {
                return ret;
            }

            // Fallback trace: "zh-cn" misses, is cut to "zh" and matches; "fr" has no subtag and
            // is not "en", so it retries as "en". The recursion ends because each step either
            // shortens the name or reaches "en", which has no dash and returns null if it is
            // absent.
            var idx = culture.LastIndexOf('-');

            if (idx >= 0)
            {
                culture = culture.Substring(0, idx);
                return this.Resolve(culture);
            }
            else if (culture != ResourceTable.DefaultCulture)
            {
                culture = ResourceTable.DefaultCulture;
                return this.Resolve(culture);
            }
            return null;
        }
    }

    /// <summary>
    /// Values must stay lowercase to match the names Resolve lowercases.
    /// </summary>
    internal static class LanguageCodes
    {
        public static readonly string English = "en";
        public static readonly string Chinese = "zh";
        public static readonly string Japanese = "ja";
        public static readonly string Korean = "ko";
    }
}
