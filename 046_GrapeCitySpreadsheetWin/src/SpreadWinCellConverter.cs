/*
 * Decides how a cell value is written during OpenXml export. Export returns true when it has
 * filled result itself and false to leave the cell to the default writer. It unwraps WrappedValue
 * and blanks images.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.CalcEngine;
using System.Drawing;

namespace GrapeCity.Spreadsheet.Win
{
    class SpreadWinCellConverter : ICellExporter
    {
        public virtual bool IsImageCellType(int row, int column, ExportContext context)
        {
            return false;
        }

        public virtual bool Export(ExportContext context, int row, int column, object value, Expression expression, int cellStyleId,
            IPrimitiveValue result)
        {
            // A WrappedValue is always handled: its NewValue is written, except a Bitmap, which
            // leaves the result reset.
            if (value is WrappedValue)
            {
                var v = (value as WrappedValue).NewValue;
                if (v is Bitmap)
                {
                    result.Reset();
                }
                else
                {
                    result.SetValue(v);
                }
                return true;
            }
            // With no context, or without the SpreadWinAvailable flag, bitmaps and byte arrays are
            // blanked, and IsImageCellType decides whether the cell counts as handled (false in
            // this class).
            if (context == null || (context.Options & GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.SpreadWinAvailable) == 0)
            {
                if (value is Bitmap || value is byte[])
                {
                    result.Reset();
                    return IsImageCellType(row, column, context);
                }
            }
            return false;
        }
    }
}
