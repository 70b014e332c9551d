/*
 * Binds a ColumnSparklineAxis to the shared label layout and adds no behavior of its own.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PieLabelLayout : LabelLayoutBase
    {
        public PieLabelLayout(ColumnSparklineAxis axis, Workbook book)
            : base(axis, book)
        {
        }
    }
}
