/*
 * Keeps the list of theme extensions and deep-copies it entry by entry.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class ThemeExtensionList
    {
        public ThemeExtensionList Clone()
        {
            var list = new ThemeExtensionList();
            foreach (ThemeExtension item in this.Extensions)
            {
                list.Extensions.Add(item.Clone());
            }
            return list;
        }
        
        /// <summary>
        /// The list starts empty rather than null, so Clone can iterate it without a null check.
        /// </summary>
        public List<ThemeExtension> Extensions = new List<ThemeExtension>();
    }
}
