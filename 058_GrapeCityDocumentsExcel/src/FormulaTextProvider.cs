/*
 * Turns sheets and workbook documents into HTML text by handing every call to one
 * HtmlSheetExporter, created by whichever method runs first on an instance and reused by all later
 * calls. Each method only forwards its arguments and returns the exporter's string.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class FormulaTextProvider : IFormulaWriter
    {
        /// <summary>
        /// Null until the first call of any method; after that all four methods go through this
        /// same exporter object.
        /// </summary>
        private HtmlSheetExporter htmlExporter;

        public string FormatReference(Worksheet3 sheet)
        {
            if (this.htmlExporter == null)
            {
                this.htmlExporter = new HtmlSheetExporter();
            }
            return this.htmlExporter.GetStylesheetText(sheet);
        }

        public string FormatRangeText(WorkbookDocument document, string chartRId, HtmlExportOptions options, bool autoMode)
        {
            if (this.htmlExporter == null)
            {
                this.htmlExporter = new HtmlSheetExporter();
            }
            return this.htmlExporter.CreateFrameset(document, chartRId, options, autoMode);
        }

        public string FormatShapeText(Worksheet3 sheet, string chartRId, Dictionary<string, ShapeBase> shapesToMigrate, HtmlExportOptions options)
        {
            if (this.htmlExporter == null)
            {
                this.htmlExporter = new HtmlSheetExporter();
            }
            return this.htmlExporter.ExportSheet(sheet, chartRId, shapesToMigrate, options);
        }

        public string FormatSheetList(List<IWorksheet> chartsheets)
        {
            if (this.htmlExporter == null)
            {
                this.htmlExporter = new HtmlSheetExporter();
            }
            return this.htmlExporter.CreateTabStrip(chartsheets);
        }
    }
}
