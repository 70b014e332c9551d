/*
 * Renders a cell as a small worksheet: CreateElement clones the workbook, loads a sheet from JSON
 * held in the record's style, binds or clears data, sizes the sheet's columns and rows from the
 * host cell and stored ratios, then reapplies a captured format and optional merge to each cell of
 * the area. It returns the sheet's render data as the drawing. OnUpdateLayout and InvalidateLayout
 * both call CreateElement, and nothing is cached between calls, so each call builds a fresh clone
 * from the spec and data captured in the constructor.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class JsonSheetPrinter : CellRenderer
    {
        /// <summary>
        /// Layout source read from the record's Style: JSON text, area bounds, size ratios and
        /// per-cell appearances.
        /// </summary>
        private readonly ColumnSpec spec;
        /// <summary>
        /// Bound to the rendered sheet when non-null; when null, the template's values are cleared
        /// instead.
        /// </summary>
        private readonly object dataSource;
        public JsonSheetPrinter(CellRecord record, PrintSheetPage page, Excel.PageSettings settings) : base(page, settings)
        {
            spec = record.Style;
            dataSource = record.Value;
        }
        protected override void OnUpdateLayout()
        {
            Content = CreateElement();
        }
        internal DrawingElement CreateElement()
        {
            // The sheet is loaded into a clone, so the JSON load, data binding and resizing below
            // leave the live workbook untouched.
            Workbook workbook = Workbook.Book.Clone();
            workbook.WorkbookModel.Settings.IsTemporary = true;
            IWorksheet sheet = workbook.ActiveSheet;
            sheet.FromJson(spec.NumberFormat.Text, null);
            CellRange4 range = new CellRange4(System.Convert.ToInt32(spec.NumberFormat.Primary.Left), System.Convert.ToInt32(spec.NumberFormat.Primary.Top), System.Convert.ToInt32(spec.NumberFormat.Primary.Right), System.Convert.ToInt32(spec.NumberFormat.Primary.Bottom));
            sheet.PageSetup.PrintArea = sheet.Range[range.FirstRow, range.FirstColumn, range.RowCount, range.ColumnCount].ToString();
            sheet.PageSetup.PrintGridlines = sheet.SheetView.DisplayGridlines;
            // ClearContents removes values and formulas but keeps formatting, so an unbound
            // template still prints its look without placeholder data.
            if (dataSource != null) sheet.DataSource = dataSource;
            else
                sheet.UsedRange.ClearContents();
            double usedWidth = 0.0;
            double remainingRatio = 1.0;
            // Each column takes its ratio of the width still unused. For a 200px host cell and
            // ratios 0.25, 0.5, 0.25: 200×0.25=50, then 150×(0.5/0.75)=100, then
            // 50×(0.25/0.25)=50. When the ratios sum to 1, the columns fill the host width
            // exactly.
            for (int column = 0; column < spec.Fill.Footers.Count; column++)
            {
                sheet.Columns[column + range.FirstColumn].ColumnWidthInPixel = (Workbook.Columns[ColumnIndex].ColumnWidthInPixel - usedWidth) * (spec.Fill.Footers[column].Vertical.Value / remainingRatio);
                usedWidth += sheet.Columns[column + range.FirstColumn].ColumnWidthInPixel;
                remainingRatio -= spec.Fill.Footers[column].Vertical.Value;
            }

            // Rows are scaled directly against the host row height, with no running remainder,
            // unlike the columns.
            for (int row = 0; row < spec.Fill.Headers.Count; row++)
            {
                sheet.Rows[row + range.FirstRow].RowHeight = Workbook.Rows[RowIndex].Height * spec.Fill.Headers[row].Vertical.Value;
            }

            // Expects one appearance entry for every cell of the area. Cells and Entries must be
            // at least RowCount by ColumnCount.
            for (int rowOffset = 0; rowOffset < range.RowCount; rowOffset++)
            {
                for (int columnOffset = 0; columnOffset < range.ColumnCount; columnOffset++)
                {
                    CellAppearance appearance = spec.Fill.Cells[rowOffset].Entries[columnOffset];
                    IntervalList region = new IntervalList();
                    region.AddRegion(new CellRange4(rowOffset + range.FirstRow, columnOffset + range.FirstColumn, 1, 1));
                    // Formats and merges are written through the internal core sheet rather than
                    // the public range API.
                    Worksheet3 core = (Worksheet3)((Worksheet2)sheet).Core;
                    // A whole captured cell format, applied as the JSON style loaders apply one
                    // (SetCellFormat, then the fill overrides).
                    core.CellValues.SetCellFormat(region, StyleConverter.ToStyleModel(appearance.Font));
                    core.CellFills.Cells.Add(region, StyleConverter.ToStyleRecord(appearance.Font));
                    // A merge is added only when a Border record exists, Bold is true and the
                    // built range is not Empty.
                    if (appearance.Border != null)
                    {
                        CellRange4 mergeRange = new CellRange4(System.Convert.ToInt32(appearance.Border.Leading), System.Convert.ToInt32(appearance.Border.Trailing), System.Convert.ToInt32(appearance.Border.Upper), System.Convert.ToInt32(appearance.Border.Lower));
                        if (appearance.Bold == true)
                        {
                            if (!CellRange4.Empty.Equals(mergeRange))
                            {
                                core.AddMerge(mergeRange);
                            }
                        }
                    }
                }
            }

            // The `as` cast yields null if the render data is not a DrawingElement.
            return ((Worksheet2)sheet).GetRenderData() as DrawingElement;
        }
        /// <summary>
        /// Returns a freshly built element without assigning Content; OnUpdateLayout is what stores
        /// it.
        /// </summary>
        internal DrawingElement InvalidateLayout()
        {
            return CreateElement();
        }
    }
}
