/*
 * Returns a column width for a list of cell records, scaled by 2048 / 64 * 1.19 and cast to
 * ushort; an empty list returns 0.
 */
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    internal class TemplateUtility
    {
        private TemplateUtility() { }

        public static ushort GetColumnWidth(ArrayList column, TemplateProcessingContext context)
        {
            if(column.Count==0)
                return 0;

            float width = 0;
            foreach (CellRecord record in column)
            {
                if (record is LabelSstRecord)
                {
                    LabelSstRecord labelsstRecord = (LabelSstRecord)record;
                }
            }

            return (ushort)(width * 2048 / 64 * 1.19);
        }
    }
}
