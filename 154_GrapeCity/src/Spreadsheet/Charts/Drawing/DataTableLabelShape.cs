/*
 * A chart data-table label that stores its Row and Column, built as a LabelShape with a fixed
 * ChartElement.Label role and constant base arguments.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class DataTableLabelShape : LabelShape
    {
        public DataTableLabelShape(ref FormatResult result, ShapeProperties spPr, TextDocument format)
            : base(ref result, spPr, format, 0, true, ChartElement.Label)
        {
        }

        internal int Row { get; set; }

        internal int Column { get; set; } 
    }
}
