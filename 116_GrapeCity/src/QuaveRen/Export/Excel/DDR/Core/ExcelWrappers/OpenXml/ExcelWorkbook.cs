/*
 * Collects the shared parts of an OpenXml workbook export: fonts, fills, borders, number formats
 * and cell styles kept in unique collections, plus the worksheet list, shared strings, and the
 * security and document settings copied from ExcelExportSettings. Callers request each style part
 * through a GetOrCreate method and get back an object that carries its index, and cell styles are
 * built from font, fill and border objects obtained the same way. The constructor seeds the
 * default entries before any other request can be made. Worksheets are added under a lock, and
 * clashing names get numeric suffixes before the sheet joins the list. A static
 * characters-per-inch value, set by the constructor, drives the conversion from twips to column
 * width.
 */
using GrapeCity.QuaveRen.Export.Excel.Page;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class ExcelWorkbook : IExcelWorkbook, IOpenXmlWorkbookSettings, IExcelWorkbookSecuritySettings
    {
        /// <summary>
        /// Base for generated sheet names; AddWorksheet appends a running number to it when no
        /// preferred name is given.
        /// </summary>
        private readonly string _sheetName;
        private readonly UniqueCollection<IFont> _fonts = new UniqueCollection<IFont>();
        private readonly UniqueCollection<IFill> _fills = new UniqueCollection<IFill>();
        private readonly UniqueCollection<ICellBorders> _borders = new UniqueCollection<ICellBorders>();
        /// <summary>
        /// Holds only custom formats, because GetOrCreateNumberFormat returns built-in formats by
        /// their table index without adding them here.
        /// </summary>
        private readonly NumberFormatsCollection _numberFormats = new NumberFormatsCollection();
        private readonly UniqueCollection<ICellStyle> _styles = new UniqueCollection<ICellStyle>();
        /// <summary>
        /// OrderedDictionary keeps both key lookup and insertion order.
        /// </summary>
        public IOrderedDictionary SharedStrings { get; } = new OrderedDictionary();

        public ExcelWorkbook(float defaultCharactersPerInch, ExcelExportSettings excelExportSettings = null)
        {
            var settings = excelExportSettings ?? new ExcelExportSettings();
            Password = settings.Security.Password;
            WritePassword = settings.Security.WritePassword;
            // A missing ProtectedBy becomes an empty string, so readers of this property never get
            // null.
            ProtectedBy = settings.Security.ProtectedBy ?? string.Empty;
            ReadOnlyRecommended = settings.Security.ReadOnlyRecommended;
            UseCompression = settings.UseCompression;
            EnableToggles = settings.EnableToggles;
            // Falls back to "Sheet" when the configured name is null, empty or whitespace.
            _sheetName = !string.IsNullOrWhiteSpace(settings.SheetName) ? settings.SheetName : "Sheet";
            Author = settings.Author;
            Categories = settings.Categories;
            Title = settings.Title;

            _defaultCharactersPerInch = defaultCharactersPerInch;
            Worksheets = new List<IExcelWorksheet>();
            // Defaults are added with Add before any GetOrCreate call, so they take the earliest
            // positions; the default style is built from the default font, fill and borders
            // created just above.
            var defaultFont = _fonts.Add(_ => new ExcelFont());
            var defaultFill = _fills.Add(_ => new Fill());
            // The spreadsheet format reserves the first two fill slots for a none pattern and a
            // gray125 pattern, so this fill is added right after the default fill.
            _fills.Add(index => new Fill(PatternValues.Gray125, index));
            var defaultCellBorders = _borders.Add(_ => new CellBorders());
            _styles.Add(_ => new CellStyle(defaultFont, defaultFill, defaultCellBorders));

            ToggleMap = new ToggleMap();
        }

        public string Password { get; }

        public string WritePassword { get; }

        public string ProtectedBy { get; }

        public bool ReadOnlyRecommended { get; }

        public bool UseCompression { get; }

        public string Author { get; }

        public string Title { get; }

        public string Categories { get; }

        public bool EnableToggles { get; }

        public ToggleMap ToggleMap { get; }


        public IReadOnlyCollection<IFont> Fonts => _fonts;

        public IFont GetOrCreateFont(ExcelFontInfo fontInfo) => _fonts.GetOrCreate(index => new ExcelFont(fontInfo, index));

        public IReadOnlyCollection<IFill> Fills => _fills;

        public IReadOnlyCollection<INumberFormat> NumberFormats => _numberFormats;

        private static bool TryGetBuiltInNumberFormatIndex(string numberFormat, out int numberFormatIndex)
        {
            // On a miss, FirstOrDefault yields a default pair whose Key is 0, so the return value,
            // not this index, decides whether the lookup hit.
            numberFormatIndex = SharpCells.Implementation.NumberFormatTable.builtIn.FirstOrDefault(f => f.Value == numberFormat).Key;
            return SharpCells.Implementation.NumberFormatTable.builtIn.ContainsValue(numberFormat);
        }

        public int GetOrCreateNumberFormat(string numberFormat)
        {
            // Built-in formats resolve to their table index; any other string is registered as a
            // custom format or reused if already present.
            return TryGetBuiltInNumberFormatIndex(numberFormat, out int numberFormatIndex) ?
                numberFormatIndex : _numberFormats.GetOrCreateNumberFormat(numberFormat);
        }

        public ICellStyle GetOrCreateCellStyle(CellStyleInfo styleInfo, ICellStyle oldCellStyle)
        {
            // With no previous style, the new info is used unchanged.
            if (oldCellStyle == null)
            {
                return _styles.GetOrCreate(index => new CellStyle(styleInfo, index));
            }

            // A new value wins unless it equals its default (font or fill index 0, Top, General,
            // zero, false), in which case the old value is kept; for example, a new style with
            // font index 0 and a bold-free fill of index 3 keeps the old font and takes fill 3.
            // Because WrapText is only copied when true, a merge can turn wrapping on but never
            // off.
            var mergedStyleInfo = new CellStyleInfo
                                         {
                                             Font = styleInfo.Font.Index != 0 ? styleInfo.Font : oldCellStyle.Font,
                                             Fill = styleInfo.Fill.Index != 0 ? styleInfo.Fill : oldCellStyle.Fill,
                                             CellBorders = MergeBorders(oldCellStyle.CellBorders, styleInfo.CellBorders),
                                             VerticalAlignment = styleInfo.VerticalAlignment != VerticalAlignmentValues.Top ? styleInfo.VerticalAlignment :
                                                oldCellStyle.VerticalAlignment,
                                             HorizontalAlignment = styleInfo.HorizontalAlignment != HorizontalAlignmentValues.General ? styleInfo.HorizontalAlignment :
                                                oldCellStyle.HorizontalAlignment,
                                             TextRotation = styleInfo.TextRotation != 0 ? styleInfo.TextRotation : oldCellStyle.TextRotation,
                                             Indent = styleInfo.Indent != 0 ? styleInfo.Indent : oldCellStyle.Indent,
                                             WrapText = styleInfo.WrapText ? styleInfo.WrapText : oldCellStyle.WrapText,
                                             ReadingOrder = styleInfo.ReadingOrder != 0 ? styleInfo.ReadingOrder : oldCellStyle.ReadingOrder,
                                             NumberFormatIndex = styleInfo.NumberFormatIndex != 0 ? styleInfo.NumberFormatIndex : oldCellStyle.NumberFormatIndex,
                                         };
            return _styles.GetOrCreate(index => new CellStyle(mergedStyleInfo, index));
        }

        private ICellBorders MergeBorders(ICellBorders oldCellBorders, ICellBorders newCellBorders)
        {
            // Both casts require border objects of type CellBorders, which is what
            // GetOrCreateBorders and ClearBorder produce.
            var oldBorders = ((CellBorders)oldCellBorders).Borders;
            var newBorders = ((CellBorders)newCellBorders).Borders;
            // Old borders take priority on each side: if old has Left and new has Left and Top,
            // the result keeps the old Left and adds the new Top.
            var mergedBorders = oldBorders
                .Concat(newBorders.Where(kvp => !oldBorders.ContainsKey(kvp.Key)))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            return _borders.GetOrCreate(index => new CellBorders(mergedBorders, index));
        }

        /// <summary>
        /// Copies every attribute of the given style and swaps in only the borders, then reuses or
        /// creates the matching style.
        /// </summary>
        public ICellStyle GetOrCreateCellStyle(ICellStyle cellStyle, ICellBorders cellBorders)
        {
            var styleInfo = new CellStyleInfo
                                   {
                                       Font = cellStyle.Font,
                                       Fill = cellStyle.Fill,
                                       CellBorders = cellBorders,
                                       VerticalAlignment = cellStyle.VerticalAlignment,
                                       HorizontalAlignment = cellStyle.HorizontalAlignment,
                                       TextRotation = cellStyle.TextRotation,
                                       Indent = cellStyle.Indent,
                                       WrapText = cellStyle.WrapText,
                                       ReadingOrder = cellStyle.ReadingOrder,
                                       NumberFormatIndex = cellStyle.NumberFormatIndex,
                                   };
            return _styles.GetOrCreate(index => new CellStyle(styleInfo, index));
        }

        public IReadOnlyCollection<ICellStyle> Styles => _styles;

        public IList<IExcelWorksheet> Worksheets { get; }

        struct SheetInfo
        {
            public IExcelWorksheet Sheet;
            public string Name;
        }

        public float DefaultRowHeight => 12.75f;

        /// <summary>
        /// Static, so the static width helpers and every instance use the value from the most
        /// recently constructed workbook.
        /// </summary>
        private static float _defaultCharactersPerInch;

        /// <summary>
        /// Converts a height in twips to points by dividing by twips per point.
        /// </summary>
        public static float GetRowHeight(float heightInTwips)
        {
            return heightInTwips / Utils.TwipsPerPoint;
        }
        
        /// <summary>
        /// Turns the width into inches, then multiplies by characters per inch, giving a width in
        /// characters.
        /// </summary>
        public static float GetColWidth(float widthInTwips)
        {
            var columnWidth = widthInTwips * _defaultCharactersPerInch / Utils.TwipsPerInch;
            return columnWidth;
        }

        /// <summary>
        /// The banner is as wide as two default row heights (2 × 12.75 points), converted to twips
        /// and then to column-width units.
        /// </summary>
        public static float HorOverflowBannerWidth => GetColWidth((12.75f * Utils.TwipsPerPoint) * 2);

        /// <summary>
        /// Equals two default row heights, 2 × 12.75 points.
        /// </summary>
        public static float VertOverflowBannerHeight => 25.5f;

        public IFill GetOrCreateFill(System.Drawing.Color foregroundColor) => _fills.GetOrCreate(index => new Fill(foregroundColor, index));

        public ICellBorders GetOrCreateBorders(IReadOnlyDictionary<BorderIndex, CellBorder> borders) => _borders.GetOrCreate(index => new CellBorders(borders, index));

        public ICellBorders ClearBorder(ICellBorders cellBorders, BorderIndex borderIndex)
        {
            // When the indexer reports an empty border at that side, there is nothing to clear and
            // the same instance is returned.
            if (cellBorders[borderIndex].Equals(new CellBorder()))
            {
                return cellBorders;
            }

            // Builds a copy without that side so the original border set stays unchanged, then
            // reuses or registers the copy.
            var borders = ((CellBorders)cellBorders).Borders.Where(x => x.Key != borderIndex).ToDictionary(p => p.Key, p => p.Value);
            return _borders.GetOrCreate(index => new CellBorders(borders, index));
        }

        public IReadOnlyCollection<ICellBorders> Borders => _borders;

        public void AddWorksheet(IExcelWorksheet excelWorksheet, string preferredSheetName)
        {
            // Locking the list keeps the name search, the renames and the add in one step against
            // concurrent callers.
            lock (Worksheets)
            {
                // With no preferred name, two existing sheets and base "Sheet", the candidate name
                // is "Sheet3".
                var newSheetName = !string.IsNullOrWhiteSpace(preferredSheetName) ? preferredSheetName : $"{_sheetName}{Worksheets.Count + 1}";
                // Rename fresh item and or clash item before add
                var validator = new SheetNameValidator("newSheetName");
                // Each returned entry is validated before its sheet is renamed; in the clash case
                // this also renames an already added sheet.
                foreach (var sheetInfoItem in GetNewUniqueSheetNames(excelWorksheet, newSheetName))
                {
                    validator.ValidateAndTrow(sheetInfoItem.Name);
                    sheetInfoItem.Sheet.Name = sheetInfoItem.Name;
                }

                // The sheet is added only after naming succeeds, so a thrown validation leaves it
                // out of the list.
                Worksheets.Add(excelWorksheet);
            }
        }

        private IEnumerable<SheetInfo> GetNewUniqueSheetNames(IExcelWorksheet newSheet, string preferredSheetName)
        {
            // Name matching here and in the pattern below is case-sensitive.
            var alreadyExistingSheet = Worksheets.FirstOrDefault(x => x.Name == preferredSheetName);

            // On an exact clash both sheets are renamed, the existing one to name+"1" and the new
            // one to name+"2", unless either of those names is already taken. Other clashes go
            // through the numeric-suffix branch below.
            if (alreadyExistingSheet != null
                && !Worksheets.Any(x => x.Name == preferredSheetName + "1" || x.Name == preferredSheetName + "2"))
            {
                return new[]
                {
                    new SheetInfo
                    {
                        Sheet = alreadyExistingSheet,
                        Name = preferredSheetName + "1"
                    },
                    new SheetInfo
                    {
                        Sheet = newSheet,
                        Name = preferredSheetName + "2"
                    }
                };
            }

            // Reached when no sheet has exactly the preferred name, or when the "1" or "2" suffix is
            // already taken. It matches sheets named
            // the preferred name plus digits, e.g. "Sales3", and the escaping keeps characters in
            // the name from being read as pattern syntax.
            var regExp = new Regex("^" + Regex.Escape(preferredSheetName) + @"\d+$");
            // For preferred "Sales" with existing "Sales1" and "Sales2", both match, the largest
            // suffix is 2, and the new sheet becomes "Sales3".
            var candidates = Worksheets.Where(x => regExp.IsMatch(x.Name)).ToList();

            if (candidates.Any())
            {
                // The digits after the preferred name are parsed; this branch also runs when no
                // sheet is named exactly "Sales" but "Sales7" exists, giving "Sales8".
                var max = candidates.Max(x => int.Parse(x.Name.Substring(preferredSheetName.Length)));

                return new[]
                    {
                        new SheetInfo
                        {
                            Sheet = newSheet,
                            Name = $"{preferredSheetName}{max+1}"
                        }
                    };
            }

            // No clash and no suffixed sibling, so the preferred name is used as is.
            return new[]
                    {
                        new SheetInfo
                        {
                            Sheet = newSheet,
                            Name = preferredSheetName
                        }
                    };
        }
    }
}
