/*
 * Binds a Stacked100ColumnSparklineAxis to the shared label layout and adds no behavior of its
 * own.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class BarLabelLayout : LabelLayoutBase
    {
        public BarLabelLayout(Stacked100ColumnSparklineAxis axis, Workbook book)
            : base(axis, book)
        {
        }
    }
}
