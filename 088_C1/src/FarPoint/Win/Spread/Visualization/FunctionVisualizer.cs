using System.Drawing;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace FarPoint.Win.Spread.Visualization
{
    /// <summary>
    /// The base of the painters of visual functions (the sparkline functions): the formatter asks it whether the cell's value
    /// is shown (<see cref="IsShowCell"/>), the grid has it paint the cell (<see cref="Paint"/> calls <see cref="PaintCell"/>).
    /// </summary>
    public abstract class FunctionVisualizer : IFunctionVisualizer
    {
        public virtual bool IsVisual => true;

        /// <summary>The cell's background is painted under the visualization.</summary>
        public virtual bool IsBackgroundSupported => true;

        /// <summary>The cell's value (text) is shown beside the visualization.</summary>
        public virtual bool IsShowCell(object cellValue) => true;

        public virtual void ApplyFormat(object cellValue, ref StyleFormat styleFormat)
        {
        }

        /// <summary>Paints the visualization of <paramref name="cellValue"/> into <paramref name="bounds"/>.</summary>
        protected virtual void PaintCell(IPaintingContext context, Rectangle bounds, object cellValue, ref StyleFormat style)
        {
        }

        /// <summary>
        /// The grid's painting of a cell whose value is a visual function's result: its visualizer paints it in
        /// <paramref name="bounds"/>, with the colours, fonts and cell style of the sheet's worksheet.
        /// </summary>
        internal static void Paint(Graphics graphics, Rectangle bounds, SheetView sheet, int row, int column, object cellValue)
        {
            var data = cellValue as VisualizationData;
            if (!(data?.DataVisualizer is FunctionVisualizer visualizer))
                return;
            var worksheet = (Worksheet)sheet.AsWorksheet();
            var style = worksheet.GetStyleFormat(row, column);
            var context = new GrapeCity.Spreadsheet.Win.GdiDrawingContext(graphics, worksheet._workbook, sheet.ZoomFactor) { Worksheet = worksheet };
            visualizer.PaintCell(context, bounds, data, ref style);
        }

        /// <summary>
        /// Writes the cell as an image when the workbook is saved. The grid has no image export of visualizations: false, the
        /// cell's formula is written as it is.
        /// </summary>
        protected bool ExportAsImage(ExportContext context, int row, int column, object cellValue, IPrimitiveValue result) => false;
    }
}
