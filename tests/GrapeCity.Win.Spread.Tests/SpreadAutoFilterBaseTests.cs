using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 046's auto filter over the grid's bridged worksheet: a filter's settings give the rows it hides, and a
    // whole-column move carries the sort fields (with their colour) to the new columns.
    public class SpreadAutoFilterBaseTests
    {
        [Fact]
        public void AFilterOnTheGridsValuesHidesTheRowsItRejects()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, "n");
                for (int i = 1; i <= 5; i++)
                    sheet.SetValue(i, 0, (double)i);
                var ws = (SpreadWorksheet)sheet.AsWorksheet();
                var filter = new SpreadAutoFilterBase(ws, new Reference(0, 0, 5, 0), new IndexBitmap());
                filter.AddFilter(0, new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.GreaterThan, 2.0)));
                Assert.True(filter.IsColumnFiltered(0));
                Assert.Equal(new[] { 1, 2 }, filter.GetFilterOutRows(-1));
            }
        }

        [Fact]
        public void AWholeColumnMoveCarriesTheSortFieldsToTheTargetColumns()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var ws = (SpreadWorksheet)spread.ActiveSheet.AsWorksheet();
                var filter = new SpreadAutoFilterBase(ws, new Reference(-1, 0, -1, 4), new IndexBitmap());
                var colour = Color.FromArgb(255, 0, 0);
                filter.Sort.SortFields.Add(0, SortOn.CellColor, SortOrder.Descending).SortOnValue = colour;
                filter.Sort.SortFields.Add(2);
                filter.Sort.SortFields.Add(3);
                // column 0 moves onto column 3: the field there goes, the moved one takes its place with its colour
                filter.MoveExtra(-1, 0, -1, 3, -1, 1);
                var fields = filter.Sort.SortFields;
                Assert.Equal(2, fields.Count);
                Assert.Equal(2, fields[0].Key.Column);
                Assert.Equal(3, fields[1].Key.Column);
                Assert.Equal(SortOn.CellColor, fields[1].SortOn);
                Assert.Equal(SortOrder.Descending, fields[1].Order);
                Assert.Equal(colour, fields[1].SortOnValue);
            }
        }
    }
}
