using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Tools
{
    /// <summary>
    /// This class exposes a harmonized behavior of the quarter-related functions available in
    /// Microsoft Excel/Visual Basic/.NET/SpreadJS
    /// </summary>
    public static class DateTimeExtension
    {
        private static readonly Dictionary<string, string[]> _quarterNamesMap;

        static DateTimeExtension()
        {
            _quarterNamesMap = new Dictionary<string, string[]>
            {
                {
                    "en", new[]
                    {
                        "Q1",
                        "Q2",
                        "Q3",
                        "Q4"
                    }
                },
                {"ja", new[]
                {
                    "Q1",
                    "Q2",
                    "Q3",
                    "Q4"
                }
                },
                {
                    "zh", new[]
                    {
                        "一季度",
                        "二季度",
                        "三季度",
                        "四季度"
                    }
                }
            };
        }

        /// <summary>
        /// Gets a quarter name.
        /// The quarter naming depends on a specified culture; without a known culture the quarter number is returned.
        /// </summary>
        /// <returns>The quarter name</returns>
        public static string GetQuarterName(this DateTime date, CultureInfo culture = null)
        {
            int quarter = GetQuarter(date);
            // Names are matched by two-letter language only, so every regional culture of a
            // language shares them.
            if (culture != null && _quarterNamesMap.ContainsKey(culture.TwoLetterISOLanguageName))
            {
                // GetQuarter returns a value from 1 to 4, so quarter - 1 is always a valid index
                // into the four names.
                return _quarterNamesMap[culture.TwoLetterISOLanguageName][quarter - 1];
            }
            else
            {
                // With a null or unlisted culture, the quarter number itself is returned, for
                // example "3".
                return quarter.ToString();
            }
        }

        /// <summary>
        /// Gets the quarter of the specified date.
        /// </summary>
        /// <see cref="https://support.microsoft.com/en-us/office/quarter-function-5378f3ff-3e89-409a-8934-de31e09588ee"/>
        /// <returns>The quarter for the specified date could be in range [1,2,3,4]</returns>
        public static int GetQuarter(this DateTime date)
        {
            // Integer division maps months to quarters: months 1–3 give 1, and December gives
            // (12+2)/3 = 4.
            return (date.Month + 2) / 3;
        }
    }
}
