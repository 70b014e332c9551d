using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class StyleInfoBridgeTests
    {
        [Fact]
        public void GridStyleInfoBecomesAStyleFormat()
        {
            var info = new StyleInfo
            {
                BackColor = System.Drawing.Color.Red,
                HorizontalAlignment = CellHorizontalAlignment.Right,
                VerticalAlignment = CellVerticalAlignment.General,
                Locked = false,
            };
            StyleFormat format = SpreadWorkbook.ToStyleFormat(info);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), format.Fill.PatternColor.ToArgb());
            Assert.Equal(HorizontalAlignment.Right, format.Alignment.HAlignment);
            // General has no vertical alignment in the workbook: left unset
            Assert.False(format.Alignment.IsSet(AlignmentAttributes.VAlignment));
            Assert.False(format.Protection.Locked);
        }

        internal sealed class NamedStyleCollector : SpreadBaseImportContext
        {
            internal readonly System.Collections.Generic.Dictionary<string, BaseStyleInfo> Styles = new System.Collections.Generic.Dictionary<string, BaseStyleInfo>();

            internal override void AddNamedStyle(BaseStyleInfo namedStyle, string name) => Styles[name] = namedStyle;
        }

        [Fact]
        public void WorkbookNamedStylesBecomeGridStyleInfos()
        {
            using (var spread = new RalraNo())
            {
                var context = new NamedStyleCollector { Workbook = (Workbook)spread.AsWorkbook() };
                context.ImportNamedStyles();
                var normal = (StyleInfo)context.Styles["Normal"];
                Assert.NotNull(normal.Font);
                Assert.True(normal.Locked);
                // ImportNamedStyles bases every named style on the default (Normal) one
                Assert.Equal("Normal", normal.Parent);
            }
        }

        [Fact]
        public void ReferencesCompareBySheetThenRowThenColumn()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.Sheets.Add(new SheetView("Second"));
                IWorkbook book = spread.AsWorkbook();
                IWorksheet first = book.Worksheets[0], second = book.Worksheets[1];
                Assert.True(WorksheetReference.CompareLocation(new WorksheetReference(first, 1, 5), new WorksheetReference(first, 2, 0)) < 0);
                Assert.True(WorksheetReference.CompareLocation(new WorksheetReference(first, 2, 3), new WorksheetReference(first, 2, 1)) > 0);
                Assert.True(WorksheetReference.CompareLocation(new WorksheetReference(second, 0, 0), new WorksheetReference(first, 9, 9)) > 0);
                Assert.Equal(0, WorksheetReference.CompareLocation(new WorksheetReference(second, 4, 4), new WorksheetReference(second, 4, 4)));
            }
        }
    }
}
