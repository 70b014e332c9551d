/*
 * Sorts strings by the workbook's custom lists first and by text second. The constructor builds
 * one case-insensitive lookup per custom list, mapping each entry to its position. Compare returns
 * a tie for strings that are equal apart from case. Two strings in the same list sort by position.
 * A string found in some list sorts before one found in none. Two strings first found in different
 * lists sort by list order. Anything else uses current-culture, case-insensitive comparison.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Orders strings by the workbook's custom sort lists first, then by culture-aware,
    /// case-insensitive text. Lookups in the lists ignore letter case.
    /// </summary>
    class CustomListComparer : IComparer<string>
    {
        List<System.Collections.Generic.Dictionary<string, int>> _customList;
        public CustomListComparer(WorkbookSet workbookSet) 
        {
            _customList = new List<Dictionary<string, int>>();
            int customListCount = workbookSet.CustomListCount;
            for (int i = 0; i < customListCount; i++)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                var contents = workbookSet.GetCustomListContents(i);
                for (int j = 0; j < contents.Length; j++)
                {
                    // If a value appears twice in one list, it keeps its last position, because
                    // the indexer overwrites the earlier entry.
                    dictionary[contents[j]] = j;
                }
                _customList.Add(dictionary);
            }
        }
        int IComparer<string>.Compare(string? x, string? y)
        {
            if (string.Equals(x, y, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            var list = _customList;
            int xIndex = -1;
            int yIndex = -1;
            int xPosition = -1;
            int yPosition = -1;
            // Lists are searched in workbook order, and the first list holding both strings
            // decides. For example, if list 1 holds x at position 3 and list 2 holds y at position
            // 0, then xIndex is 1 and yIndex is 2, so x sorts first.
            for (int i = 0; i < list.Count; i++)
            {
                var customList = list[i];
                bool xFound = customList.TryGetValue(x!, out int xValue);
                bool yFound = customList.TryGetValue(y!, out int yValue);
                if (xFound && yFound)
                {
                    return xValue.CompareTo(yValue);
                }

                if (xFound && xIndex == -1)
                {
                    xIndex = i;
                    xPosition = xValue;
                }

                if (yFound && yIndex == -1)
                {
                    yIndex = i;
                    yPosition = yValue;
                }

                if (xIndex != -1 && yIndex != -1)
                {
                    break;
                }
            }

            // A string found in any list sorts ahead of a string found in none.
            if (xIndex != -1 && yIndex == -1)
            {
                return -1;
            }

            if (xIndex == -1 && yIndex != -1)
            {
                return 1;
            }

            if (xIndex != -1 && yIndex != -1)
            {
                return xIndex.CompareTo(yIndex);
            }

            return string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
