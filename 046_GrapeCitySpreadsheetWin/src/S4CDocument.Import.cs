/*
 * An OpenXml import context whose hooks for caching, data-only loading, number formats, alignment,
 * fonts, named styles and page setup default to false, null or doing nothing. Derived contexts
 * override them to change how a workbook is read. ImportNamedStyles reads the named styles already
 * stored on the workbook, converts each named one into a style info and hands it to AddNamedStyle,
 * so Workbook must be set and its styles loaded first. When IsLoadDatAndFormulaOnly is true, the
 * table and table column attribute maps shrink to a fixed subset.
 */
namespace GrapeCity.Spreadsheet.Win
{
    internal class SpreadBaseImportContext : GrapeCity.Spreadsheet.IO.OpenXml.ImportContext
    {
        public SpreadBaseImportContext(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter = null,
            GrapeCity.Spreadsheet.IO.OpenXml.Readers.ImportResolver resolver = null, System.Func<string>passwordRequestDelegate = null)
            : base(unitConverter, resolver, passwordRequestDelegate)
        {
        }

        internal override void StartImporting(Workbook workbook)
        {
            base.StartImporting((Workbook)workbook);
        }

        /// <summary>
        /// These mode flags all default to false, so a plain context does not cache documents,
        /// keeps full data loading, does not prefer date-time values and does not load data as
        /// combo cells.
        /// </summary>
        internal virtual bool IsDocumentCaching()
        {
            return false;
        }

        internal virtual bool IsLoadDatAndFormulaOnly()
        {
            return false;
        }

        internal virtual bool IsLoadDataOnly()
        {
            return false;
        }

        internal virtual bool IsPreferDateTime()
        {
            return false;
        }

        internal virtual bool IsLoadDataAsCombo()
        {
            return false;
        }

        /// <summary>
        /// The default gives no extended number format and sets the cell type out parameter to
        /// null; an override may supply both.
        /// </summary>
        internal virtual ISpreadWinNumberFormatExtendData CreateNumberFormatExtendData(int numberFormatID, string formatString, out object cellType, bool isDxf = false)
        {
            cellType = null;
            return null;
        }

        internal override bool IsFlattenStyle()
        {
            return base.IsFlattenStyle();
        }

        internal virtual void LoadPageSetupInfo(SpreadWorksheet swWorksheet)
        {
        }

        /// <summary>
        /// Gets the Package instance.
        /// </summary>
        internal GrapeCity.IO.Packaging.Package Package
        {
            get

            {
                return base.Package;
            }
        }

        /// <summary>
        /// The default leaves the alignment unchanged: it returns false and sets newExNumber to
        /// null.
        /// </summary>
        internal virtual bool CorrectAlignment(ref ISpreadWinNumberFormatExtendData extendNumberFormat, SpreadWinExtendData extendData, GrapeCity.Spreadsheet.Alignment alignment, out ISpreadWinNumberFormatExtendData newExNumber, bool forceApply)
        {
            newExNumber = null;
            return false;
        }

        internal virtual void CorrectSpreadFont(Font defaultFont)
        {
            return;
        }

        internal virtual void AddNamedStyle(BaseStyleInfo namedStyle, string name)
        {
        }

        /// <summary>
        /// Workbook must be a SpreadWorkbook, since book is dereferenced without a null check.
        /// </summary>
        internal void ImportNamedStyles()
        {
            SpreadWorkbook book = this.Workbook as SpreadWorkbook;
            var styles = book.Styles._workbookStyleStorage._namedStyleDatas._valueLookup;
            // The loop bound is the stored values length, not the length of the lookup array, so
            // only filled slots are visited.
            for (int idx = 0, count = this.Workbook.Styles._workbookStyleStorage._namedStyleDatas._valuesLength; idx < count; idx++)
            {
                var style = styles[idx]._styleData;
                // Entries with a null or empty name are skipped, so only named styles reach
                // AddNamedStyle.
                if (!string.IsNullOrEmpty(style._name))
                {
                    // The xfId is replaced with the workbook's default dxf id before conversion.
                    style._xfId = book.GetDefaultDxfId();
                    var styleinfo = book.CreateEmptyStyleInfo();

                    styleinfo.importingData = style;
                    styleinfo.importing = true;
                    book.ConvertToStyleInfo(ref style, styleinfo, true);
                    // A style that has a formatter but no cell type gets its cell type from the
                    // formatter, so a named style that only sets a number format still ends up
                    // with a matching cell type.
                    if (styleinfo.IsFormatterSet() && !styleinfo.IsCellTypeSet())
                    {
                        styleinfo.SetCellTypeUsingFormatter();
                    }
                    this.AddNamedStyle(styleinfo, style._name);
                }
            }

        }

        internal override System.Collections.Generic.Dictionary<string, int> GetTableAttributeMap()
        {
            // Each call builds a new dictionary holding only the listed attribute names and their
            // fixed indices; otherwise the base map is used.
            if (this.IsLoadDatAndFormulaOnly())
            {
                var map = new System.Collections.Generic.Dictionary<string, int>();
                map.Add("comment", 22);
                map.Add("connectionId", 1);
                map.Add("displayName", 4);
                map.Add("headerRowCount", 7);
                map.Add("id", 9);
                map.Add("insertRow", 10);
                map.Add("insertRowShift", 11);
                map.Add("name", 12);
                map.Add("published", 13);
                map.Add("ref", 14);
                map.Add("tableType", 16);
                map.Add("totalsRowCount", 19);
                map.Add("totalsRowShown", 21);
                return map;
            }
            return base.GetTableAttributeMap();
        }

        internal override System.Collections.Generic.Dictionary<string, int> GetTableColumnAttributesMap()
        {
            // The same narrowing for table columns: six names with fixed indices in a fresh
            // dictionary.
            if (this.IsLoadDatAndFormulaOnly())
            {
                var map = new System.Collections.Generic.Dictionary<string, int>();
                map.Add("id", 4);
                map.Add("name", 5);
                map.Add("queryTableFieldId", 6);
                map.Add("totalsRowFunction", 9);
                map.Add("totalsRowLabel", 10);
                map.Add("uniqueName", 11);

                return map;
            }

            return base.GetTableColumnAttributesMap();
        }

        /// <summary>
        /// Hides the base property with the typed Workbook, and the setter writes through to the
        /// base, so both views share one instance.
        /// </summary>
        internal new Workbook Workbook
        {
            get
            {
                return (Workbook)base.Workbook;
            }
            set
            {
                base.Workbook = value;
            }
        }
    }   
}
