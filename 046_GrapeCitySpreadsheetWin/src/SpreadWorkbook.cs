using GrapeCity.Spreadsheet.Extensions.Gdi;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The workbook of the grid control: its worksheets are the SpreadWorksheets of the
    /// control's sheets.
    /// </summary>
    public class SpreadWorkbook : Workbook
    {
        protected internal SpreadWorkbook(WorkbookSet workbookSet, bool legacyMode)
            : base(workbookSet, legacyMode)
        {
        }

        /// <summary>
        /// Set while the workbook is saved as the grid shows it (rows and columns in view order);
        /// the export then maps model to view indexes.
        /// </summary>
        internal bool isSaveAsView;

        /// <summary>What is kept of the xlsx file the workbook was opened from; null when nothing is kept.</summary>
        internal DocumentCaching documentCaching;

        /// <summary>
        /// Adds a defined name whose formula is in R1C1 notation, to the worksheet's names or, with
        /// no worksheet, to the workbook's; a name that cannot be added is left out.
        /// </summary>
        internal void AddCustomNameForImportExcel(string name, string refersToR1C1, string comment, Worksheet worksheet)
        {
            _names.Add(name, refersToR1C1, comment, 0, 0, worksheet, false);
        }

        /// <summary>The named style a style data refers to (its _xfId) by default: the Normal style.</summary>
        internal int GetDefaultDxfId()
        {
            return _styles.GetNamedStyleDataID(BuiltInStyle.Normal);
        }

        /// <summary>A style info of the grid with nothing read into it yet.</summary>
        internal BaseStyleInfo CreateEmptyStyleInfo()
        {
            return new FarPoint.Win.Spread.StyleInfo();
        }

        /// <summary>
        /// Reads the parts of a style data the grid's style info holds into it: the solid fill's colour
        /// as BackColor, the font (one with a name and size) and its colour, the alignment (the grid's
        /// names), Locked; with
        /// withParent, the name of the named style the data is based on as Parent (the Normal style's
        /// own data has none). Parts the data leaves unset keep the info's values.
        /// </summary>
        internal void ConvertToStyleInfo(ref StyleData styleData, BaseStyleInfo styleInfo, bool withParent)
        {
            var info = (FarPoint.Win.Spread.StyleInfo)styleInfo;
            var format = new StyleFormat(_styles._workbookStyleStorage, ref styleData);
            var fill = format.Fill;
            if (fill.PatternType == PatternType.Solid)
                info.BackColor = fill.PatternColor.ToGdiColor(this);
            var font = format.Font;
            if (font.IsSet(FontAttributes.Name) && font.IsSet(FontAttributes.Size))
                info.Font = (System.Drawing.Font)FontExtension.FontCreator(font, this, 1f, null, 0);
            if (font.IsSet(FontAttributes.Color))
                info.ForeColor = font.Color.ToGdiColor(this);
            var alignment = format.Alignment;
            if (alignment.IsSet(AlignmentAttributes.HAlignment)
                && System.Enum.TryParse(alignment.HAlignment.ToString(), out FarPoint.Win.Spread.CellHorizontalAlignment horizontal))
                info.HorizontalAlignment = horizontal;
            if (alignment.IsSet(AlignmentAttributes.VAlignment)
                && System.Enum.TryParse(alignment.VAlignment.ToString(), out FarPoint.Win.Spread.CellVerticalAlignment vertical))
                info.VerticalAlignment = vertical;
            if (format.Protection.IsSet(CellProtectionAttributes.Locked))
                info.Locked = format.Protection.Locked;
            var namedStyles = _styles._workbookStyleStorage._namedStyleDatas;
            if (withParent && styleData._xfId >= 0 && styleData._xfId < namedStyles._valuesLength)
                info.Parent = namedStyles._valueLookup[styleData._xfId]._styleData._name;
        }

        /// <summary>
        /// The style format of what the grid's style info holds: its back colour as a solid fill, its
        /// font in its fore colour, its alignment (the names 154 shares; General vertical alignment
        /// has none there and is left unset) and Locked.
        /// </summary>
        internal static StyleFormat ToStyleFormat(BaseStyleInfo styleInfo)
        {
            var info = (FarPoint.Win.Spread.StyleInfo)styleInfo;
            var format = StyleFormat.Empty;
            format.Fill = new Fill(Color.FromArgb(info.BackColor.ToArgb()));
            if (info.Font != null)
                format.Font = SCStyleExtensions.ToSCFont(info.Font, Color.FromArgb(info.ForeColor.ToArgb()));
            var alignment = Alignment.EmptyInternal;
            if (System.Enum.TryParse(info.HorizontalAlignment.ToString(), out HorizontalAlignment horizontal))
                alignment.HAlignment = horizontal;
            if (System.Enum.TryParse(info.VerticalAlignment.ToString(), out VerticalAlignment vertical))
                alignment.VAlignment = vertical;
            format.Alignment = alignment;
            var protection = CellProtection.EmptyInternal;
            protection.Locked = info.Locked;
            format.Protection = protection;
            return format;
        }

        /// <summary>
        /// Empties a style data composed for one style format, once the format is made from it (the
        /// format keeps what it took: reusable extended data shared, the rest cloned).
        /// </summary>
        internal void ClearTemporaryComposedData(ref StyleData styleData)
        {
            styleData = StyleData.Empty;
        }

        /// <summary>The workbook's style data of what the grid's style info holds (see ToStyleFormat).</summary>
        internal StyleData ConvertFromStyleInfo(BaseStyleInfo styleInfo)
        {
            var format = ToStyleFormat(styleInfo);
            return _styles._workbookStyleStorage.CreateStyleData(ref format);
        }

        /// <summary>
        /// The id of the workbook's style data of a grid style info (taken in with no reference yet:
        /// the caller setting it on cells takes them), or int.MinValue for no style info.
        /// </summary>
        internal int SetStyleInfo(BaseStyleInfo styleInfo)
        {
            if (styleInfo == null)
                return int.MinValue;
            var styleData = ConvertFromStyleInfo(styleInfo);
            return _styles._workbookStyleStorage._styleDatas.Intern(ref styleData, 0);
        }

        /// <summary>Takes one more reference of a style data.</summary>
        internal void IncreaseRefCount(int styleDataId)
        {
            _styles._workbookStyleStorage._styleDatas.IncreaseRefCount(styleDataId);
        }

        /// <summary>
        /// The id of a style data that names a named style (its name only: the cells holding it take
        /// the named style's format, see WorksheetExtension.GetCellStyleId), with one reference for
        /// the caller's cell.
        /// </summary>
        internal int SetWorksheetStyleName(string styleName)
        {
            var styleData = StyleData.Empty;
            styleData._name = styleName;
            return _styles._workbookStyleStorage._styleDatas.Intern(ref styleData, 1);
        }

        /// <summary>
        /// The id among the workbook's style datas of the named style's own data (taken in with no
        /// reference), or int.MinValue when the workbook has no style of that name.
        /// </summary>
        internal int FindNamedStyleId(string styleName)
        {
            int namedStyleId = _styles.GetNamedStyleDataID(styleName);
            if (namedStyleId < 0)
                return int.MinValue;
            var storage = _styles._workbookStyleStorage;
            var styleData = storage._namedStyleDatas.Get(namedStyleId)._styleData;
            return storage._styleDatas.Intern(ref styleData, 0);
        }

        /// <summary>
        /// The workbook's named style of that name as a grid style info (made anew at each call), or
        /// null when the workbook has none.
        /// </summary>
        internal BaseStyleInfo FindDefaultNamedStyle(string styleName)
        {
            int namedStyleId = _styles.GetNamedStyleDataID(styleName);
            if (namedStyleId < 0)
                return null;
            var styleData = _styles._workbookStyleStorage._namedStyleDatas.Get(namedStyleId)._styleData;
            return FindConvertedStyle(ref styleData);
        }

        /// <summary>The grid style info of a (composed) style data, with the named style it is based on as Parent.</summary>
        internal BaseStyleInfo FindConvertedStyle(ref StyleData styleData)
        {
            var styleInfo = CreateEmptyStyleInfo();
            ConvertToStyleInfo(ref styleData, styleInfo, true);
            return styleInfo;
        }
    }
}
