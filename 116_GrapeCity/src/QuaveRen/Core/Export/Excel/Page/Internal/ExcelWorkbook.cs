namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Linq;
    using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
    using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
    using GrapeCity.QuaveRen.Export.Excel.Page;
    using DocumentFormat.OpenXml.Spreadsheet;

    /// <summary>
    /// Represents an Excel workbook.
    /// </summary>
    internal sealed class ExcelWorkbook : IWorkbook, IDocumentProperties, IWorkbookProtection
    {
        #region Private Fields

        private readonly string sheetNamePrefix;

        private readonly string password;
        private readonly string writePassword;
        private readonly string protectedBy;
        private readonly bool readOnlyRecommended;
        private readonly bool useCompression;

        private readonly string author;
        private readonly string title;
        private readonly string categories;
        private readonly bool enableToggles;
        private static float _defaultCharactersPerInch;
        private readonly CollapsibleToggleMap toggleMap;

        private readonly IList<IWorksheet> worksheets;
        private readonly UniqueItemSet<IFont2> fontSet = new UniqueItemSet<IFont2>();
        private readonly UniqueItemSet<IFill> fillSet = new UniqueItemSet<IFill>();
        private readonly UniqueItemSet<ICellBorders> bordersSet = new UniqueItemSet<ICellBorders>();
        private readonly NumberFormatCollection numberFormats = new NumberFormatCollection();
        private readonly UniqueItemSet<ICellStyle> styleSet = new UniqueItemSet<ICellStyle>();
        private readonly IOrderedDictionary sharedStrings = new OrderedDictionary();

        #endregion
        #region .ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWorkbook"/> class.
        /// </summary>
        /// <param name="defaultCharactersPerInch">Default number of characters that the sheet font can contain for inch width.</param>
        /// <param name="excelExportSettings">Excel export settings.</param>
        public ExcelWorkbook(float defaultCharactersPerInch, ExcelExportSettings excelExportSettings = null)
        {
            // Null settings fall back to the defaults, so every later read of st is non-null.
            var st = excelExportSettings ?? new ExcelExportSettings();

            this.password = st.Security.Password;
            this.writePassword = st.Security.WritePassword;
            this.protectedBy = st.Security.ProtectedBy ?? string.Empty;
            this.readOnlyRecommended = st.Security.ReadOnlyRecommended;
            this.useCompression = st.UseCompression;
            this.enableToggles = st.EnableToggles;

            // A null or blank sheet name falls back to "Sheet", so generated names look like
            // Sheet1, Sheet2.
            this.sheetNamePrefix = !string.IsNullOrWhiteSpace(st.SheetName) ? st.SheetName : "Sheet";
            this.author = st.Author;
            this.categories = st.Categories;
            this.title = st.Title;
            // This is static, so the most recently constructed workbook sets the column width
            // scale that GetColWidth and HorOverflowBannerWidth use for every workbook.
            _defaultCharactersPerInch = defaultCharactersPerInch;

            this.worksheets = new List<IWorksheet>();

            // The insertion order fixes the indexes: font, fill, borders and style 0 are the
            // defaults, and index 0 later means "not set" when styles are merged. The spreadsheet
            // format requires fill 1 to be the Gray125 pattern, so the second fill must stay in
            // this position.
            var defaultFont = this.fontSet.Add(_ => new FontDefinition());
            var defaultFill = this.fillSet.Add(_ => new FillRecord());
            this.fillSet.Add(_ => new FillRecord(PatternValues.Gray125, _));
            var defaultCellBorders = this.bordersSet.Add(_ => new BorderSet());
            this.styleSet.Add(_ => new CellStyle(defaultFont, defaultFill, defaultCellBorders));

            this.toggleMap = new CollapsibleToggleMap();
        }
        #endregion
        #region IOpenXmlWorkBook Members
        #region Preferences
        /// <summary>
        /// Gets the password for opening workbook.
        /// </summary>
        public string Password => this.password;

        /// <summary>
        /// Gets the password for writing workbook.
        /// </summary>
        public string WritePassword => this.writePassword;

        /// <summary>
        /// Gets the information about the entity that encrypt that file.
        /// </summary>
        public string ProtectedBy => this.protectedBy;

        /// <summary>
        /// Gets a value indicating whether opening workbook as read-only is recommended.
        /// </summary>
        public bool ReadOnlyRecommended => this.readOnlyRecommended;

        /// <summary>
        /// Gets a value indicating whether the document package should be compressed.
        /// </summary>
        public bool UseCompression => this.useCompression;

        /// <summary>
        /// Gets the Author.
        /// </summary>
        public string Author => this.author;

        /// <summary>
        /// Gets the Title.
        /// </summary>
        public string Title => this.title;

        /// <summary>
        /// Gets the Categories.
        /// </summary>
        public string Categories => this.categories;
        /// <summary>
        /// Indicate that EnableToggles.
        /// </summary>
        public bool EnableToggles => this.enableToggles;
        /// <summary>
        /// Gets the ToggleMap.
        /// </summary>
        public CollapsibleToggleMap ToggleMap => this.toggleMap;

        #endregion
        #region WorkBook

        /// <summary>
        /// Gets fonts list.
        /// </summary>
        public IReadOnlyCollection<IFont2> Fonts => this.fontSet;

        /// <summary>
        /// Searches for the font by specified parameters in the collection. If it does not exist, it will be created.
        /// </summary>
        /// <param name="fontInfo">Font parameters.</param>
        /// <returns>Font corresponding to the specified parameters.</returns>
        public IFont2 GetOrCreateFont(FontInfo2 fontInfo)
            => this.fontSet.GetOrCreate(k => new FontDefinition(fontInfo, k));

        /// <summary>
        /// Gets fills list.
        /// </summary>
        public IReadOnlyCollection<IFill> Fills => this.fillSet;

        /// <summary>
        /// Gets number format list.
        /// </summary>
        public IReadOnlyCollection<INumberFormat> NumberFormats => this.numberFormats;

        private static bool TryGetBuiltInNumberFormatId(string numberFormat, out int builtInId)
        {
            var formats = global::GrapeCity.SharpCells.Implementation.NumberFormatTable.numberFormats;
            // The lookup is by exact string, so any difference in spacing or case makes the format
            // count as custom.
            builtInId = Array.IndexOf(formats, numberFormat);
            return builtInId >= 0;
        }

        public int GetOrCreateNumberFormat(string numberFormat)
        {
            int builtInId;
            // The position in the built-in table is used directly as the format id. Only strings
            // not found there are added as custom formats.
            if (TryGetBuiltInNumberFormatId(numberFormat, out builtInId))
                return builtInId;
            return this.numberFormats.GetOrCreateNumberFormat(numberFormat);
        }

        /// <summary>
        /// Searches for the cell style by specified parameters in the collection. If it does not exist, it will be created.
        /// </summary>
        /// <param name="styleInfo">Cell style parameters.</param>
        /// <param name="oldCellStyle">Existing cell style whose values are used where the new parameters are not set.</param>
        /// <returns>Cell style corresponding to the specified parameters.</returns>
        public ICellStyle GetOrCreateCellStyle(StyleInfo styleInfo, ICellStyle oldCellStyle)
        {
            if (oldCellStyle == null)
                return this.styleSet.GetOrCreate(k => new CellStyle(styleInfo, k));

            // A zero or default value in styleInfo means "keep the old one". For example, a new
            // fill with index 0 keeps the old fill. WrapText can only be switched on by this
            // merge, never off.
            StyleInfo mergedStyleInfo = new StyleInfo
            {
                Font = styleInfo.Font.Index != 0 ? styleInfo.Font : oldCellStyle.Font,
                Fill = styleInfo.Fill.Index != 0 ? styleInfo.Fill : oldCellStyle.Fill,
                CellBorders = MergeBorders(oldCellStyle.CellBorders, styleInfo.CellBorders),
                VerticalAlignment = styleInfo.VerticalAlignment != default(DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues) ? styleInfo.VerticalAlignment : oldCellStyle.VerticalAlignment,
                HorizontalAlignment = styleInfo.HorizontalAlignment != default(DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues) ? styleInfo.HorizontalAlignment : oldCellStyle.HorizontalAlignment,
                TextRotation = styleInfo.TextRotation != 0 ? styleInfo.TextRotation : oldCellStyle.TextRotation,
                Indent = styleInfo.Indent != 0 ? styleInfo.Indent : oldCellStyle.Indent,
                WrapText = styleInfo.WrapText ? styleInfo.WrapText : oldCellStyle.WrapText,
                ReadingOrder = styleInfo.ReadingOrder != 0 ? styleInfo.ReadingOrder : oldCellStyle.ReadingOrder,
                NumberFormatIndex = styleInfo.NumberFormatIndex != 0 ? styleInfo.NumberFormatIndex : oldCellStyle.NumberFormatIndex
            };

            return this.styleSet.GetOrCreate(k => new CellStyle(mergedStyleInfo, k));
        }

        private ICellBorders MergeBorders(ICellBorders oldBorders, ICellBorders cellBorders)
        {
            // Sides already present in the old borders win. New borders only fill in sides the old
            // set lacks. Both arguments must be BorderSet instances or the casts throw.
            var oldBorderMap = ((BorderSet)oldBorders).Borders;
            var mergedBorders = oldBorderMap.Concat(((BorderSet)cellBorders).Borders.Where(_ => !oldBorderMap.ContainsKey(_.Key))).ToDictionary(_ => _.Key, _ => _.Value);
            return this.bordersSet.GetOrCreate(_ => new BorderSet(mergedBorders, _));
        }

        /// <summary>
        /// This copies every attribute of cellStyle and replaces only the borders, so the result
        /// shares the font, fill and number format indexes.
        /// </summary>
        public ICellStyle GetOrCreateCellStyle(ICellStyle cellStyle, ICellBorders cellBorders)
        {
            var styleInfo = new StyleInfo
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
                NumberFormatIndex = cellStyle.NumberFormatIndex
            };
            return this.styleSet.GetOrCreate(k => new CellStyle(styleInfo, k));
        }

        /// <summary>
        /// Gets cell style list.
        /// </summary>
        public IReadOnlyCollection<ICellStyle> Styles => this.styleSet;

        /// <summary>
        /// Gets worksheets list.
        /// </summary>
        public IList<IWorksheet> Worksheets => this.worksheets;

        /// <summary>
        /// Gets the default row height.
        /// </summary>
        public float DefaultRowHeight
        {
            get
            {
                // This value is in points and matches half of VertOverflowBannerHeight.
                return 12.75f;
            }
        }

        public static float GetRowHeight(float heightInTwips)
        {
            // This converts twips to points. For example, 255 twips become 12.75 points, the
            // default row height.
            return heightInTwips / ReportItemHelper.TwipsPerPoint;
        }

        public static float GetColWidth(float widthInTwips)
        {
            // This converts twips to inches and then to characters. For example, one inch of twips
            // at 10 characters per inch gives a width of 10.
            return widthInTwips * ExcelWorkbook._defaultCharactersPerInch / ReportItemHelper.TwipsPerInch;
        }

        /// <summary>
        /// Gets the width of the horizontal overflow banner in characters.
        /// </summary>
        public static float HorOverflowBannerWidth
        {
            get
            {
                // The banner is as wide as two default rows are tall (25.5 points), expressed in
                // characters.
                return GetColWidth(12.75f * ReportItemHelper.TwipsPerPoint * 2f);
            }
        }

        /// <summary>
        /// Gets the height of the vertical overflow banner in points.
        /// </summary>
        public static float VertOverflowBannerHeight => 25.5f;

        public IOrderedDictionary SharedStrings => this.sharedStrings;

        public IFill GetOrCreateFill(Color foregroundColor)
        {
            return this.fillSet.GetOrCreate(k => new FillRecord(foregroundColor, k));
        }

        public ICellBorders GetOrCreateBorders(IReadOnlyDictionary<BorderIndex, CellBorder> borders)
        {
            return this.bordersSet.GetOrCreate(k => new BorderSet(borders, k));
        }

        public ICellBorders ClearBorder(ICellBorders cellBorders, BorderIndex borderIndex)
        {
            // When the side is already empty, the same instance is returned and no new border set
            // is registered.
            if (cellBorders[borderIndex].Equals(new CellBorder()))
                return cellBorders;

            // The new border set is the old one without the cleared side. GetOrCreate reuses an
            // equal set when one already exists.
            var borders = ((BorderSet)cellBorders).Borders
                                     .Where(kv => kv.Key != borderIndex)
                                     .ToDictionary(p => p.Key, p => p.Value);
            return this.bordersSet.GetOrCreate(k => new BorderSet(borders, k));
        }

        public IReadOnlyCollection<ICellBorders> Borders => this.bordersSet;

        public void AddWorksheet(IWorksheet excelWorksheet, string preferredSheetName)
        {
            // The lock keeps name resolution and the add together, so two concurrent adds cannot
            // both claim the same free name.
            lock (this.Worksheets)
            {
                // Without a preferred name, the position decides the name. For example, with
                // prefix "Sheet" and two sheets already added, the new sheet is named "Sheet3".
                string sheetName = !string.IsNullOrWhiteSpace(preferredSheetName) ? preferredSheetName : $"{this.sheetNamePrefix}{this.Worksheets.Count + 1}";
                var chkSheetName = new SheetNameValidator("newSheetName");
                // Each resolved name is validated before it is assigned. Validation throws on an
                // invalid name, and the sheet is then not added.
                foreach (var worksheet in this.ResolveSheetNames(excelWorksheet, sheetName))
                {
                    chkSheetName.ValidateAndTrow(worksheet.Name);
                    worksheet.Sheet.Name = worksheet.Name;
                }
                // The new sheet is added only after its name is set, so ResolveSheetNames never
                // sees it under an unresolved name.
                this.Worksheets.Add(excelWorksheet);
            }
        }

        private struct SheetNameEntry
        {
            public IWorksheet Sheet;
            public string Name;
        }

        private IEnumerable<SheetNameEntry> ResolveSheetNames(IWorksheet excelWorksheet, string sheetName)
        {
            // Rename the existing sheet if there is a name conflict
            var firstSheet = Worksheets.FirstOrDefault(x => x.Name == sheetName);
            // On an exact clash the existing sheet is renamed as well. For example, an existing
            // "Report" becomes "Report1" and the new sheet becomes "Report2". After that, later
            // adds named "Report" take the numbered branch below.
            if (firstSheet != null && !Worksheets.Any(x => x.Name == sheetName + "1" || x.Name == sheetName + "2"))
            {
                const string sheetNumberSuffix = "1";
                return new[]
                {
                    new SheetNameEntry { Sheet = firstSheet, Name = sheetName + sheetNumberSuffix},
                    new SheetNameEntry { Sheet = excelWorksheet, Name = sheetName + "2" }
                };
            }
            // Number the result sheet if sheets with the same name already exist
            var regExp = new System.Text.RegularExpressions.Regex($"^{System.Text.RegularExpressions.Regex.Escape(sheetName)}\\d+$");
            // The name is escaped so that sheet names with regex characters match literally. Only
            // the name followed by digits alone counts.
            var sheetsWithTheSameName = Worksheets.Where(x => regExp.IsMatch(x.Name)).ToList();
            if (sheetsWithTheSameName.Any())
            {
                // The next number follows the highest existing suffix, not the count of sheets.
                // For example, with "Report1" and "Report5" present, the new sheet is "Report6".
                int max = sheetsWithTheSameName.Max(x => int.Parse(x.Name.Substring(sheetName.Length)));
                return new[] { new SheetNameEntry { Sheet = excelWorksheet, Name = $"{sheetName}{max + 1}" } };
            }
            return new[] { new SheetNameEntry { Sheet = excelWorksheet, Name = sheetName } };
        }

        #endregion
        #endregion
    }
}
