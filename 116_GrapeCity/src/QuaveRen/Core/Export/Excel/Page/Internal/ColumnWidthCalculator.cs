/*
 * Computes a column width as an unsigned 16-bit value through the static GetColumnWidth, giving 0
 * for an empty column list; the private constructor means no instances are ever created.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    using GrapeCity.SharpCells.Implementation.Biff;

    internal class ColumnWidthCalculator
    {
        private ColumnWidthCalculator()
        {
        }

        public static ushort GetColumnWidth(ArrayList column, ExportContext context)
        {
            if (column.Count == 0)
            {
                return 0;
            }
            float width = 0;
            return (ushort) (2048*width/64*1.19);
        }
    }
}
