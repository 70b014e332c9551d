/*
 * Provides extension methods on WorkbookStyleStorage that intern or update entries in its separate
 * stores for style datas, named style datas, borders, fills, fonts and number formats. After each
 * change they call IncreaseVersion, unless increaseVersion is false. Intern methods return the
 * store's id and pass refCount through. For empty data, the border, fill and font interns return
 * int.MinValue, the unset id that the compositors check for, without touching the store or the
 * version.
 */
namespace GrapeCity.Spreadsheet.Win
{
    internal static class WorkbookStyleStorageExtensions
    {
        #region styledata related

        /// <summary>
        /// refCount, 1 by default, is handed to the store's Intern unchanged.
        /// </summary>
        public static int InternStyleData(this WorkbookStyleStorage styleStorage, StyleData styleData, int refCount = 1, bool increaseVersion = true)
        {
            var ret = styleStorage._styleDatas.Intern(styleData, refCount);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
            return ret;
        }

        /// <summary>
        /// The entry at styleDataId is replaced in place, so its id stays the same.
        /// </summary>
        public static void UpdateStyleData(this WorkbookStyleStorage styleStorage, int styleDataId, StyleData styleData, bool increaseVersion = true)
        {
            styleStorage._styleDatas.Update(styleDataId, styleData);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
        }

        #endregion styledata related

        #region namedstyledata related
        public static int InternNamedStyleData(this WorkbookStyleStorage styleStorage, NamedStyleData styleData, int refCount = 1, bool increaseVersion = true)
        {
            var ret = styleStorage._namedStyleDatas.Intern(styleData, refCount);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
            return ret;
        }
        
        /// <summary>
        /// This works like UpdateStyleData, but acts on the named style data store.
        /// </summary>
        public static void UpdateNamedStyleData(this WorkbookStyleStorage styleStorage, int sharedStyleDataID, NamedStyleData styleData, bool increaseVersion = true)
        {
            styleStorage._namedStyleDatas.Update(sharedStyleDataID, styleData);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
        }

        #endregion namedstyledata related

        #region other related

        public static int InternBorderData(this WorkbookStyleStorage styleStorage, Border borderData, int refCount = 1, bool increaseVersion = true)
        {
            // An empty border is never stored and returns the unset id.
            if (borderData.IsEmpty())
                return int.MinValue;
            var ret = styleStorage._borders.Intern(borderData, refCount);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
            return ret;
        }

        public static int InternFillData(this WorkbookStyleStorage styleStorage, Fill fillData, int refCount = 1, bool increaseVersion = true)
        {
            // A fill counts as empty only by its pattern: a fill with PatternType.None returns
            // int.MinValue whatever else it holds.
            if (fillData.PatternType == PatternType.None)
                return int.MinValue;
            var ret = styleStorage._fills.Intern(fillData, refCount);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
            return ret;
        }

        public static int InternFontData(this WorkbookStyleStorage styleStorage, Font fontData, int refCount = 1, bool increaseVersion = true)
        {
            if (fontData.IsEmpty())
                return int.MinValue;
            var ret = styleStorage._fonts.Intern(fontData, refCount);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
            return ret;
        }

        public static int InternNumberFormatData(this WorkbookStyleStorage styleStorage, NumberFormat numberFormatData, int refCount = 1, bool increaseVersion = true)
        {
            // Unlike borders, fills and fonts, number formats are interned with no emptiness
            // check.
            var ret = styleStorage._numberFormats.Intern(numberFormatData, refCount);
            if (increaseVersion) {
                styleStorage.IncreaseVersion();
            }
            return ret;
        }

        #endregion other related
    }
}
