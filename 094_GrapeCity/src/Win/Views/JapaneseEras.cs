using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The Japanese eras an application configures in its config file (the "gcCalendarEras"
    /// section read by GrapeCity.Win.Calendar.GcCalendarErasSectionHandler: one add element per era
    /// with name, abbreviation, symbol and startDate). When the section is absent or holds no era,
    /// IsValid is false and the calendar keeps its built-in eras (Meiji to Reiwa).
    /// The eras are ordered by start date; an era's shortcuts (the keys that pick it while editing)
    /// are its symbol and its abbreviation.
    /// </summary>
    internal static class JapaneseEras
    {
        private const string SectionName = "gcCalendarEras";

        private static bool _loaded;
        private static string[] _names;
        private static string[] _abbreviations;
        private static string[] _symbols;
        private static DateTime[] _startDates;
        private static string[][] _shortcuts;

        public static bool IsValid
        {
            get
            {
                Load();
                return _names != null && _names.Length > 0;
            }
        }

        public static int EraCount
        {
            get
            {
                Load();
                return _names == null ? 0 : _names.Length;
            }
        }

        public static string[] Names
        {
            get { Load(); return _names == null ? null : (string[])_names.Clone(); }
        }

        public static string[] Abbreviations
        {
            get { Load(); return _abbreviations == null ? null : (string[])_abbreviations.Clone(); }
        }

        public static string[] Symbols
        {
            get { Load(); return _symbols == null ? null : (string[])_symbols.Clone(); }
        }

        public static DateTime[] StartDates
        {
            get { Load(); return _startDates == null ? null : (DateTime[])_startDates.Clone(); }
        }

        public static string[][] Shortcuts
        {
            get { Load(); return _shortcuts == null ? null : (string[][])_shortcuts.Clone(); }
        }

        private static void Load()
        {
            if (_loaded)
            {
                return;
            }
            _loaded = true;
            IDictionary eras = null;
            try
            {
                object section = ConfigurationManager.GetSection(SectionName);
                GrapeCity.Win.Calendar.SignedObject signed = section as GrapeCity.Win.Calendar.SignedObject;
                eras = (signed != null ? signed.Obj : section) as IDictionary;
            }
            catch (ConfigurationException)
            {
                // A broken section leaves the built-in eras in force.
                eras = null;
            }
            if (eras == null || eras.Count == 0)
            {
                return;
            }
            List<Hashtable> list = new List<Hashtable>();
            foreach (object value in eras.Values)
            {
                Hashtable era = value as Hashtable;
                if (era != null && era["startDate"] is DateTime && era["name"] is string && era["abbreviation"] is string && era["symbol"] is string)
                {
                    list.Add(era);
                }
            }
            if (list.Count == 0)
            {
                return;
            }
            list.Sort((a, b) => ((DateTime)a["startDate"]).CompareTo((DateTime)b["startDate"]));
            int count = list.Count;
            _names = new string[count];
            _abbreviations = new string[count];
            _symbols = new string[count];
            _startDates = new DateTime[count];
            _shortcuts = new string[count][];
            for (int i = 0; i < count; i++)
            {
                _names[i] = (string)list[i]["name"];
                _abbreviations[i] = (string)list[i]["abbreviation"];
                _symbols[i] = (string)list[i]["symbol"];
                _startDates[i] = (DateTime)list[i]["startDate"];
                _shortcuts[i] = _symbols[i] == _abbreviations[i]
                    ? new string[] { _symbols[i] }
                    : new string[] { _symbols[i], _abbreviations[i] };
            }
        }
    }
}
