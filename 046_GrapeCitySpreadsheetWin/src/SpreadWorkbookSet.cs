/*
 * Specializes the workbook set for the Windows spreadsheet. The constructor installs a Spread
 * evaluation context, sets the calculation engine to one iteration and registers a color resolver.
 * Load builds an Excel package reader with Spread-specific readers for shared strings, styles and
 * worksheets. It then drops some of those readers according to the import context's data-only or
 * data-and-formula-only mode before it opens the stream. The evaluation context holds the
 * Excel-compatibility flag, and ReInitialize carries that flag across a reset. Small members pass
 * calc-engine expression interning and removal, the factory and the UI manager to other Spread
 * code.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.CalcEngine;
    using GrapeCity.Spreadsheet.IO;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
    using GrapeCity.Spreadsheet.Win.SpreadCalcEngine;
    using System;
    using System.Globalization;
    using System.IO;

    internal class SpreadWorkbookSet : WorkbookSet
    {
        public SpreadWorkbookSet(Factory factory, CultureInfo culture, bool isExcelCompatible) : base(factory, culture)
        {
            base.CalculationEngine.MaximumIterations = 1;
            // The compatibility flag lives only in this context; ReInitialize and
            // EvaluationContext read it back from here.
            this._calcEngine._evaluationContext = new SpreadWinEvaluationContext(this, this._calcEngine, isExcelCompatible);
            this._colorManager.Add(new SpreadColorResolver());
        }

        public GrapeCity.CalcEngine.Expression InternExpression(GrapeCity.CalcEngine.Expression expr)
        {
            expr = this._calcEngine.Intern(expr);
            return expr;
        }

        public void RemoveExpression(GrapeCity.CalcEngine.Expression expr)
        {
            this._calcEngine.Remove(expr);
        }

        /// <summary>
        /// Virtual so derived sets can supply their own context; Load calls it when no usable
        /// context is given.
        /// </summary>
        internal virtual SpreadBaseImportContext CreateImportContext() => 
            new SpreadBaseImportContext(new UnitConverter(0x60), null, null);

        internal override OpenResult Load(Stream fs, ImportContext importContext, bool closing = true)
        {
            ExcelPackageReader reader = new ExcelPackageReader(this, 0);
            reader.RegisterPackagePartReader<SharedStringTable>(new SpreadWinSharedStringTableReader(), true);
            SpreadWinStylesReader stylesReader = new SpreadWinStylesReader();
            reader.RegisterPackagePartReader<WorkbookStyleStorage>(stylesReader, true);
            if (importContext == null)
            {
                importContext = this.CreateImportContext();
            }
            else if ((importContext.Options & ImportOptions.IsLegacyClipboard) != ImportOptions.None)
            {
                // A legacy-clipboard context of another type is replaced by a fresh Spread
                // context. Only the legacy flag and IsLegacyClipboard are carried over, and any
                // other settings of the original are dropped.
                if (!(importContext is SpreadBaseImportContext))
                {
                    ImportContext legacyContext = importContext;
                    importContext = this.CreateImportContext();
                    importContext.Options |= ImportOptions.IsLegacyClipboard;
                    importContext.IsLegacyClipboard = legacyContext.IsLegacyClipboard;
                }
            }
            // Unless the legacy branch replaced it, a caller-supplied context must already be a
            // SpreadBaseImportContext, or these casts throw InvalidCastException.
            bool loadDataAndFormulaOnly = ((SpreadBaseImportContext) importContext).IsLoadDatAndFormulaOnly();
            // Data-and-formula-only implies data-only, so both modes skip styles and themes.
            bool loadDataOnly = loadDataAndFormulaOnly || ((SpreadBaseImportContext) importContext).IsLoadDataOnly();
            SpreadWinWorksheetReader worksheetReader = new SpreadWinWorksheetReader();
            reader.RegisterPackagePartReader<Worksheet>(worksheetReader, true);
            if (loadDataOnly)
            {
                reader.UnregisterPackagePartReader<WorkbookStyleStorage>();
                reader.UnregisterPackagePartReader<Tuple<GrapeCity.Core.Theme, GrapeCity.Core.ThemeColorScheme, GrapeCity.Core.ThemeFontScheme, GrapeCity.Core.ThemeEffectScheme>>();
                if (!loadDataAndFormulaOnly)
                {
                    // Table parts are still read in data-and-formula mode, and their tables are
                    // unlisted after opening.
                    reader.UnregisterPackagePartReader<Table>();
                }
            }
            OpenResult result = reader.Open(fs, importContext, closing);
            Workbook workbook = result.Workbook;
            if (workbook != null)
            {
                SpreadWorkbook spreadWorkbook = workbook as SpreadWorkbook;
                // With document caching on, the cache keeps a reference to the source stream.
                if (spreadWorkbook.documentCaching != null)
                {
                    spreadWorkbook.documentCaching.openingXlsxFile = fs;
                }
                // Each loaded table has its style cleared and is unlisted, working from the last
                // table down to index 0 on every sheet.
                if (loadDataAndFormulaOnly)
                {
                    WorksheetCollection worksheets = workbook._worksheets;
                    int sheetIndex = 0;
                    int count = worksheets.Count;
                    while (sheetIndex < count)
                    {
                        Worksheet worksheet = worksheets[sheetIndex];
                        int tableIndex = worksheet.Tables.Count - 1;
                        while (tableIndex != -1)
                        {
                            Table table = worksheet.Tables[tableIndex];
                            table.ApplyTableStyle((string)null);
                            ((ITable) table).Unlist();
                            tableIndex--;
                        }
                        sheetIndex++;
                    }
                }
            }
            // This runs after opening whether or not a workbook was produced.
            reader.LoadOpenXmlReaders(true);
            return result;
        }

        internal override void ReInitialize()
        {
            // The flag is read before base.ReInitialize and a new Spread context is built
            // afterwards, so the compatibility setting carries over the reset.
            if (this._calcEngine._evaluationContext is SpreadWinEvaluationContext)
            {
                bool isExcelCompatible = ((SpreadWinEvaluationContext) this._calcEngine._evaluationContext).IsExcelCompatible;
                base.ReInitialize();
                this._calcEngine._evaluationContext = new SpreadWinEvaluationContext(this, this._calcEngine, isExcelCompatible);
            }
            else
            {
                base.ReInitialize();
            }
        }

        /// <summary>
        /// True if either the current or the origin UI manager is set.
        /// </summary>
        internal bool IsUIManagerAvailable() => 
            (this._uiManager != null) || (this._uiManagerOrigin != null);

        internal GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext EvaluationContext =>
            ((GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext) this._calcEngine._evaluationContext);

        internal Factory Factory =>
            this._factory;

        internal SpreadUIManager UIManager =>
            ((SpreadUIManager) this._uiManager);
    }
}
