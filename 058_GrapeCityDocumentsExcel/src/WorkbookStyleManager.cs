/*
 * WorkbookStyleManager holds a workbook's style sheet, theme and number-format cache, each created
 * on first access, and exposes them through IWorksheetModel. Most methods forward to the style
 * sheet. Those that change named styles or theme font names first call ReleaseSheets on the
 * workbook. GetDefaultStyle builds a FormatRecord from a chosen named style's Apply flags and the
 * first style format. It resolves that format's fill, font, border and number format through
 * bounds-checked lookups. GetCellFormat turns an ExcelColor into a Color2 according to its kind,
 * using the style sheet for indexed colors and the theme for theme colors.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    class WorkbookStyleManager : IWorksheetModel
    {
        /// <summary>
        /// May be null. SheetStyleTable and SetGridlines handle that case, but BuildTheme and the
        /// methods that call ReleaseSheets need a workbook.
        /// </summary>
        private readonly Workbook2 workbook;

        private StyleSheet styleSheet;

        private BuiltInThemes theme;

        private IFormatCache formatCache;

        public bool IsProtected { get; set; }

        /// <summary>
        /// Built once on first read, with the workbook as context or CultureProviders.Alternate
        /// when there is none, then reused.
        /// </summary>
        public StyleSheet SheetStyleTable
        {
            get
            {
                if (this.styleSheet == null)
                {
                    WorkbookContext3 context;
                    if (this.workbook != null)
                    {
                        context = this.workbook;
                    }
                    else
                    {
                        context = CultureProviders.Alternate;
                    }

                    this.styleSheet = new StyleSheet(context, true);
                }

                return this.styleSheet;
            }
        }

        public BuiltInThemes ThemeStyles
        {
            get
            {
                // Built once on first read, with the Office theme settings and the workbook's
                // culture.
                if (this.theme == null)
                {
                    this.theme = this.BuildTheme();
                }

                return this.theme;
            }
        }

        private BuiltInThemes BuildTheme()
        {
            return new BuiltInThemes(this.workbook.Culture)
            {
                ThemeSettings = BuiltInThemes.f(ThemeName.OfficeTheme)
            };
        }

        /// <summary>
        /// These interface views go through the lazy properties, so reading them also triggers
        /// creation.
        /// </summary>
        ISheetCore IWorksheetModel.Layout => SheetStyleTable;

        IThemeColorProvider IWorksheetModel.Styles => ThemeStyles;

        public IFormatCache FormatCache
        {
            get
            {
                if (this.formatCache == null)
                {
                    this.formatCache = new NumberFormatProvider();
                }

                return this.formatCache;
            }
        }

        public WorkbookStyleManager(Workbook2 workbook)
        {
            this.workbook = workbook;
        }

        public void SetGridlines(
            bool cellAdded, bool cellRemoved = false)
        {
            // Returns without doing anything when there is no workbook or while IsProtected is
            // set.
            if (this.workbook == null ||
                this.IsProtected)
            {
                return;
            }

            // The same set goes to every sheet's store and then to PruneUnusedRecords. Every
            // sheet's CellValues must be a RangeFormatStore, or the cast throws.
            var cells = new HashSet<int>();
            foreach (Worksheet4 sheet in this.workbook.GetSheets(true))
            {
                ((RangeFormatStore)sheet.CellValues).RemoveIndices(cells);
            }

            this.SheetStyleTable.PruneUnusedRecords(cells, cellAdded, cellRemoved);
        }

        public IWorksheetRange GetCellStyle(Worksheet4 sheet)
        {
            // Returns a new store on each call; nothing is cached.
            return new RangeFormatStore(sheet, this);
        }

        /// <summary>
        /// Index and theme colors pass the tint into their lookup. Auto and None return fixed
        /// colors and ignore the tint. Any other kind builds a Color2 from Value and then hands the
        /// tint to o.
        /// </summary>
        public Color2 GetCellFormat(ExcelColor styleColor)
        {
            if (styleColor.Kind == ColorKind.Index)
                return this.SheetStyleTable.GetIndexedColor(styleColor.Value, styleColor.Tint);
            else if (styleColor.Kind == ColorKind.Theme)
                return this.ThemeStyles.GetThemeColor((ThemeColor)styleColor.Value, styleColor.Tint);
            else if (styleColor.Kind == ColorKind.Auto)
                return DefaultColorSource.b;
            else if (styleColor.Kind == ColorKind.None)
                return Color2.lop;
            else
                return Color2.b(styleColor.Value).o(styleColor.Tint);
        }

        public int GetUsedRowCount()
        {
            return SheetStyleTable.CountNamedStyles(false);
        }

        public void SetNamedStyle(string name, FormatRecord style)
        {
            this.workbook.ReleaseSheets();
            this.SheetStyleTable.ReplaceNamedStyle(name, style);
        }

        /// <summary>
        /// Returns RemoveNamedStyle's result; as in SetNamedStyle, the sheets are released first.
        /// </summary>
        public bool HasNamedStyle(string name)
        {
            this.workbook.ReleaseSheets();
            return this.SheetStyleTable.RemoveNamedStyle(name);
        }

        public FormatRecord GetStyleByName(string name)
        {
            return this.SheetStyleTable.FindNamedStyle(name, false);
        }

        public FormatRecord GetStyleByIndex(int styleIndex)
        {
            return this.SheetStyleTable.FindNamedStyleAt(styleIndex, false);
        }

        public FormatRecord GetDefaultStyle()
        {
            var style = this.SheetStyleTable;
            var excelStyle = new FormatRecord()
            {
                NumberFormatId = 0
            };
            // With no named styles or no style formats, every Apply flag is set and an empty
            // CellFormat3 is returned, with NumberFormatId 0.
            if (style.NamedStyles == null || style.NamedStyles.Length == 0 ||
                style.StyleFormats == null || style.StyleFormats.Length == 0)
            {
                EnableAll(excelStyle);
                excelStyle.Format = new CellFormat3();
                return excelStyle;
            }

            // styleNormal is a ref to element 0, so the assignments in the loop below store the
            // chosen entry into NamedStyles[0] itself.
            ref var styleNormal = ref style.NamedStyles[0];
            // The scan covers min(DefaultStyleIndex, Length) entries. An entry with XfId 0 is
            // taken at once; otherwise the entry with the lowest XfId below the starting one wins.
            // Example: XfIds [3,2,0] with DefaultStyleIndex 3. Entry 0 is skipped, entry 1 is
            // picked because 2 < 3, and entry 2 is taken and ends the loop.
            if (styleNormal.XfId != 0)
            {
                var builtinId = styleNormal.XfId;
                var length = Math.Min(style.DefaultStyleIndex, style.NamedStyles.Length);
                for (var i = 0; i < length; i++)
                {
                    ref var f = ref style.NamedStyles[i];
                    if (f.XfId == 0)
                    {
                        styleNormal = f;
                        break;
                    }

                    if (f.XfId < builtinId)
                    {
                        builtinId = f.XfId;
                        styleNormal = f;
                    }
                }
            }

            var styleName = styleNormal.Name;
            // A missing or empty map, an absent name and a null entry all fall back to setting
            // every Apply flag.
            if (style.NamedStyleMap == null || style.NamedStyleMap.Count < 1)
            {
                EnableAll(excelStyle);
            }
            else if (style.NamedStyleMap.TryGetValue(styleName, out var s))
            {
                if (s == null)
                {
                    EnableAll(excelStyle);
                }
                else
                {
                    excelStyle.ApplyNumberFormat = s.ApplyNumberFormat;
                    excelStyle.ApplyFont = s.ApplyFont;
                    excelStyle.ApplyFill = s.ApplyFill;
                    excelStyle.ApplyBorder = s.ApplyBorder;
                    excelStyle.ApplyAlignment = s.ApplyAlignment;
                    excelStyle.ApplyProtection = s.ApplyProtection;
                }
            }
            else
            {
                EnableAll(excelStyle);
            }

            // The format part comes from StyleFormats[0] whichever named style was chosen above.
            var xf = style.StyleFormats[0];
            var format = new CellFormat3();
            // Each flag has a fixed bit. For example, ApplyFill and ApplyFont give 2 | 32 = 34.
            format.AppliedFlags = (StyleParts)((xf.ApplyBorder ? 1 : 0) |
                                               (xf.ApplyFill ? 2 : 0) |
                                               (xf.ApplyNumberFormat ? 4 : 0) |
                                               (xf.ApplyAlignment ? 8 : 0) |
                                               (xf.ApplyProtection ? 16 : 0) |
                                               (xf.ApplyFont ? 32 : 0) |
                                               (xf.ShowPivotButton ? 64 : 0));
            format.Alignment = xf.Extensions;
            // Each lookup is bounded by the array length and by a separate count from the sheet.
            format.Fill = ItemAt<StyleBase>(style.RowStyles2, style.FirstColumn, xf.FillId);
            format.Font = ItemAt<FontStyle2>(style.CellStyles, style.FirstRow, xf.FontId);
            format.Border = ItemAt<CellBorders>(style.ColumnStyles2, style.LastRow, xf.BorderId);
            format.FormatCode = ItemAt<NumberFormatState>(style.NumberFormats, style.NumberFormatCount, xf.XfIndex).FormatCode;
            format.Protection = xf.Protection;
            format.QuotePrefix = xf.ShowPivotButton;
            excelStyle.Format = format;

            return excelStyle;
        }

        /// <summary>
        /// Returns default(T) for a null array, for a negative index, or for an index at or past
        /// either the array length or xfCount. Example: length 10, count 4, index 5 gives default.
        /// </summary>
        private static T ItemAt<T>(T[] xfArray, int xfCount, int xfIndex)
        {
            if (xfArray == null || xfIndex < 0 || xfIndex >= xfArray.Length || xfIndex >= xfCount)
            {
                return default(T);
            }

            return xfArray[xfIndex];
        }

        private static void EnableAll(FormatRecord excelStyle)
        {
            excelStyle.ApplyNumberFormat = true;
            excelStyle.ApplyFont = true;
            excelStyle.ApplyFill = true;
            excelStyle.ApplyBorder = true;
            excelStyle.ApplyAlignment = true;
            excelStyle.ApplyProtection = true;
        }

        public FormatRecord GetRowStyle(int index)
        {
            return this.SheetStyleTable.FindBuiltinStyle(index, false);
        }

        public string GetStyleName(int index)
        {
            // index is not checked, so an out-of-range value throws.
            return this.SheetStyleTable.CellStyles[index].Name;
        }

        public bool RemoveStyle(string formatText)
        {
            // Only tests whether a style with that name exists; nothing is removed.
            return this.GetStyleByName(formatText) != null;
        }

        public bool ContainsStyle(FormatRecord nativeStyleInfo)
        {
            return this.SheetStyleTable.TryAddNamedStyle(nativeStyleInfo, false);
        }

        /// <summary>
        /// format must not be null. Each StyleParts bit sets one Apply flag:
        /// FormatCode→ApplyBorder, Font→ApplyFill, Fill→ApplyAlignment, Border→ApplyFont,
        /// Alignment→ApplyNumberFormat, Protection→ApplyProtection. Flags whose bits are clear keep
        /// the record's initial values.
        /// </summary>
        public bool ContainsStyleFor(string name, CellFormat3 format)
        {
            var style = new FormatRecord();
            style.Name = name;
            style.Format = format;
            StyleParts parts = format.AppliedFlags;
            if ((parts & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                style.ApplyBorder = true;
            }

            if ((parts & StyleParts.Font) == StyleParts.Font)
            {
                style.ApplyFill = true;
            }

            if ((parts & StyleParts.Fill) == StyleParts.Fill)
            {
                style.ApplyAlignment = true;
            }

            if ((parts & StyleParts.Border) == StyleParts.Border)
            {
                style.ApplyFont = true;
            }

            if ((parts & StyleParts.Alignment) == StyleParts.Alignment)
            {
                style.ApplyNumberFormat = true;
            }

            if ((parts & StyleParts.Protection) == StyleParts.Protection)
            {
                style.ApplyProtection = true;
            }

            return this.SheetStyleTable.TryAddNamedStyle(style, false);
        }

        public void ClearStyles()
        {
            this.workbook.ReleaseSheets();
            var fonts = SheetStyleTable.CellStyles;
            FontSet majorFont = ThemeStyles.ThemeSettings.FontScheme.MajorFont;
            FontSet minorFont = ThemeStyles.ThemeSettings.FontScheme.MinorFont;
            // Covers fonts 0..FirstRow-1. Fonts on the Major or Minor scheme take the theme's
            // typeface name. The old name is kept when the theme font set is null or the typeface
            // is null or empty.
            for (var i = 0; i < SheetStyleTable.FirstRow; i++)
            {
                if (fonts[i].Scheme == ThemeFont.Major)
                {
                    var s = majorFont?.GetTypeface(workbook, true);
                    if (!string.IsNullOrEmpty(s))
                    {
                        fonts[i].Name = s;
                    }
                }
                else if (fonts[i].Scheme == ThemeFont.Minor)
                {
                    var s = minorFont?.GetTypeface(workbook, true);
                    if (!string.IsNullOrEmpty(s))
                    {
                        fonts[i].Name = s;
                    }
                }
            }
        }

        /// <summary>
        /// ApplyRowStyle calls UpdateColumnStyle, and ApplyColumnStyle calls UpdateRowStyle.
        /// </summary>
        public void ApplyRowStyle(CellFormat3 custom, int index)
        {
            SheetStyleTable.UpdateColumnStyle(index, custom);
        }

        public void ApplyColumnStyle(CellFormat3 custom, int index)
        {
            SheetStyleTable.UpdateRowStyle(index, custom);
        }

        public void ApplyCellStyle(CellFormat3 custom, int index)
        {
            SheetStyleTable.UpdateCellStyle(index, custom);
        }

        /// <summary>
        /// SetRangeFormatIndex, SetRangeFormat, ClearRangeFormat and ResetRangeFormat forward to
        /// ClearColumnBorders, ClearBorders, ClearRowBorders and ClearCellBorders in that order.
        /// </summary>
        public void SetRangeFormatIndex(BorderEdges edges, int index)
        {
            SheetStyleTable.ClearColumnBorders(edges, index);
        }

        public void SetRangeFormat(BorderEdges edges, CellFormat3 format)
        {
            SheetStyleTable.ClearBorders(edges, format);
        }

        public void ClearRangeFormat(BorderEdges edges, int index)
        {
            SheetStyleTable.ClearRowBorders(edges, index);
        }

        public void ResetRangeFormat(BorderEdges edges, int index)
        {
            SheetStyleTable.ClearCellBorders(edges, index);
        }
    }
}
