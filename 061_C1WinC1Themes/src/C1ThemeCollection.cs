/*
 * Theme collection keyed by each theme's Name.
 */
using System.Collections.ObjectModel;

namespace C1.Win.C1Themes
{
    public class C1ThemeCollection : KeyedCollection<string, C1Theme>
    {
        protected override string GetKeyForItem(C1Theme item)
        {
            return item.Name;
        }

        /// <summary>
        /// The base Dictionary stays null until an item is added, so that case is answered as not
        /// found.
        /// </summary>
        public bool TryGetValue(string key, out C1Theme theme)
        {
            if (Dictionary == null)
            {
                theme = null;
                return false;
            }

            return Dictionary.TryGetValue(key, out theme);
        }
    }
}
