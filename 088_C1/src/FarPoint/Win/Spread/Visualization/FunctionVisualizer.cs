using System.Drawing;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace FarPoint.Win.Spread.Visualization
{
    /// <summary>
    /// The base of the painters of visual functions (the sparkline functions): the formatter asks it whether the cell's value
    /// is shown (<see cref="IsShowCell"/>), the grid has it paint the cell (<see cref="PaintCell"/>).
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
        /// Writes the cell as an image when the workbook is saved. The grid has no image export of visualizations: false, the
        /// cell's formula is written as it is.
        /// </summary>
        protected bool ExportAsImage(ExportContext context, int row, int column, object cellValue, IPrimitiveValue result) => false;
    }
}
