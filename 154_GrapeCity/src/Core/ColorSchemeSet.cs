/*
 * Numbers theme colour schemes so that index 0 always means the shared built-in Office scheme and
 * added schemes take 1 and up. Add returns the index to pass to Get later. A scheme named "Office"
 * that equals ThemeColorScheme.Default is not stored and gets 0. Get and Remove subtract one
 * before touching the list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Core;

namespace GrapeCity.Core
{
    internal class ColorSchemeSet
    {
        private List<ThemeColorScheme> _sets;
        private static ThemeColorScheme _officeScheme;

        /// <summary>
        /// Filled from ThemeColorScheme.Default on first read and shared by every instance, since
        /// the field is static.
        /// </summary>
        public static ThemeColorScheme Office
        {
            get
            {
                if (_officeScheme == null)
                {
                    _officeScheme = ThemeColorScheme.Default;
                }
                return _officeScheme;
            }
        }

        public ThemeColorScheme Get(int index)
        {
            if (index == 0)
            {
                return Office;
            }
            return _sets[index - 1];
        }

        public int Add(ThemeColorScheme themeColorScheme)
        {
            if (IsOffice(themeColorScheme))
            {
                return 0;
            }

            if (_sets == null)
            {
                _sets = new List<ThemeColorScheme>();
            }

            _sets.Add(themeColorScheme);
            return _sets.Count;
        }

        private bool IsOffice(ThemeColorScheme c)
        {
            bool isFactory = false;
            if (c.Name == "Office" &&
                c.Equals(ThemeColorScheme.Default))
            {
                isFactory = true;
            }
            return isFactory;
        }

        /// <summary>
        /// Later schemes shift down one place, so indices that Add returned for them no longer
        /// match.
        /// </summary>
        public void Remove(int index)
        {
            _sets.RemoveAt(index - 1);
        }
    }
}
