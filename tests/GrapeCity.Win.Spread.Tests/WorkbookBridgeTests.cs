using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class WorkbookBridgeTests
    {
        [Fact]
        public void GridValuesAndFormulasReadBackThroughTheWorkbook()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 2.0);
                IWorkbook book = spread.AsWorkbook();
                // set after the workbook was made: written through
                sheet.SetValue(1, 0, 3.5);
                sheet.SetFormula(2, 0, "=A1+A2");

                IWorksheet worksheet = book.ActiveSheet;
                Assert.Same(sheet.AsWorksheet(), worksheet);
                Assert.Equal(sheet.SheetName, worksheet.Name);
                Assert.Equal(2.0, worksheet.Cells[0, 0].Value);
                Assert.Equal(3.5, worksheet.Cells[1, 0].Value);
                Assert.True(worksheet.Cells[2, 0].HasFormula);
                Assert.Equal(5.5, worksheet.Cells[2, 0].Value);

                // the worksheet's selection follows the grid's
                sheet.AddSelection(1, 0, 2, 2);
                Assert.Equal("$A$2:$B$3", worksheet.Selection.Address());
                // a whole column (row -1 in the grid)
                sheet.ClearSelection();
                sheet.AddSelection(-1, 1, -1, 1);
                Assert.Equal("$B:$B", worksheet.Selection.Address());
                // a range argument (148 hands it over as an adjustable reference) is summed
                worksheet.Cells[3, 0].Formula = "=SUM(A1:A2)";
                Assert.Equal(5.5, worksheet.Cells[3, 0].Value);

                // a reset sheet leaves its worksheet empty too
                sheet.Reset();
                Assert.Null(worksheet.Cells[1, 0].Value);
                Assert.False(worksheet.Cells[2, 0].HasFormula);
            }
        }

        [Fact]
        public void ATableNameTakenTwiceIsRefused()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                ITables tables = spread.ActiveSheet.AsWorksheet().Tables;
                tables.Add(0, 0, 3, 1, YesNoGuess.Yes, null, "Prices");
                // the refusal reads its message from 154's string resources
                Assert.Null(Record.Exception(() => tables.Add(5, 0, 7, 1, YesNoGuess.Yes, null, "Prices")));
                Assert.Equal(1, tables.Count);
            }
        }

        [Fact]
        public void WorksheetsFollowTheGridsSheetsAndActiveSheet()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.Sheets.Add(new SheetView("Data"));
                spread.ActiveSheetIndex = 1;
                IWorkbook book = spread.AsWorkbook();
                Assert.Equal("Data", book.ActiveSheet.Name);

                // a sheet put in front later gets its worksheet in front on the next call
                spread.Sheets.Insert(0, new SheetView("First"));
                spread.AsWorkbook();
                Assert.Equal(new[] { "First", "Sheet1", "Data" }, new[] { book.Worksheets[0].Name, book.Worksheets[1].Name, book.Worksheets[2].Name });
                Assert.Same(spread.ActiveSheet.AsWorksheet(), book.ActiveSheet);

                // a renamed sheet's worksheet takes the new name on the next call
                spread.Sheets[2].SheetName = "Figures";
                spread.AsWorkbook();
                Assert.Equal("Figures", book.Worksheets[2].Name);
            }
        }

        [Fact]
        public void SheetInNoControlHasAWorkbookOfItsOwn()
        {
            var sheet = new SheetView("Alone");
            sheet.SetFormula(0, 1, "=2*3");
            IWorksheet worksheet = sheet.AsWorksheet();
            Assert.Equal("Alone", worksheet.Name);
            Assert.Equal(6.0, worksheet.Cells[0, 1].Value);
            Assert.Same(worksheet, worksheet.Workbook.ActiveSheet);
        }
    

        // 148 hands a range argument over as an adjustable reference; each family reads it as a range.
        [Fact]
        public void AggregatesReadARangeArgument()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 2.0);
                sheet.SetValue(1, 0, 3.5);
                sheet.SetValue(2, 0, 6.0);
                sheet.SetValue(0, 1, -10.0);
                sheet.SetValue(1, 1, 6.0);
                sheet.SetValue(2, 1, 6.0);
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                int row = 10;
                System.Func<string, object> eval = formula =>
                {
                    worksheet.Cells[row, 3].Formula = "=" + formula;
                    return worksheet.Cells[row++, 3].Value;
                };
                Assert.Equal(2.0, eval("MIN(A1:A3)"));
                Assert.Equal(11.5 / 3, (double)eval("AVERAGE(A1:A3)"), 10);
                Assert.Equal(3.0, eval("COUNT(A1:A3)"));
                Assert.Equal(42.0, eval("PRODUCT(A1:A3)"));
                Assert.Equal(3.5, eval("MEDIAN(A1:A3)"));
                // the legacy MODE and SUBTOTAL had no expression made for them (#NAME?)
                Assert.Equal(6.0, eval("MODE(A1:A3,6)"));
                Assert.Equal(11.5, eval("SUBTOTAL(9,A1:A3)"));
                // the legacy FORECAST (as FTEST, USDOLLAR) had an id of its own that no function took
                Assert.Equal(4.0, (double)eval("FORECAST(4,A1:A3,A1:A3)"), 10);
                Assert.Equal(49.0 / 12, (double)eval("VAR(A1:A3)"), 10);
                Assert.Equal(3.15, (double)eval("HARMEAN(A1:A3)"), 10);
                Assert.Equal(0.722108645721142, (double)eval("SKEW(A1:A3)"), 10);
                Assert.Equal(2.0, eval("RANK(A2,A1:A3)"));
                Assert.Equal(52.25, eval("SUMSQ(A1:A3)"));
                Assert.Equal(52.25, eval("SUMPRODUCT(A1:A3,A1:A3)"));
                Assert.Equal(true, eval("AND(A1:A3)"));
                Assert.Equal("23.56", eval("CONCAT(A1:A3)"));
                Assert.Equal(1.0, (double)eval("CORREL(A1:A3,A1:A3)"), 10);
                // IRR's solver ran only when no error was pending (CalcError.Zero read as #DIV/0!)
                Assert.Equal(0.130662386288507, (double)eval("IRR(B1:B3)"), 10);
            }
        }

        // the calculation pass records the precedents of the formulas it calculates, so a changed cell dirties them
        [Fact]
        public void GoalSeekChangesTheCellUntilTheFormulaMeetsTheGoal()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.ActiveSheet.SetValue(0, 0, 1.0);
                spread.ActiveSheet.SetFormula(0, 1, "=A1*3");
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                Assert.True(worksheet.Cells[0, 1].GoalSeek(12.0, "A1"));
                Assert.Equal(4.0, (double)worksheet.Cells[0, 0].Value, 6);
            }
        }

        // the shared relative precedent of a formula run down two rows covers both rows' cells
        [Fact]
        public void AChangedCellRecalculatesTheRowOfAFormulaRunDownRows()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[5, 0].Value = 1.0;
                worksheet.Cells[5, 1].Formula = "=A6*3";
                worksheet.Cells[6, 1].Formula = "=A7*3";
                worksheet.Cells[6, 0].Value = 2.0;
                Assert.Equal(6.0, worksheet.Cells[6, 1].Value);
                worksheet.Cells[6, 0].Value = 5.0;
                Assert.Equal(15.0, worksheet.Cells[6, 1].Value);
            }
        }

        // array arguments (constants, and A1:A3*2 inside SUMPRODUCT) were read under ValueType.Array, a kind no value takes
        [Fact]
        public void FunctionsReadArrayArguments()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[1, 0].Value = 2.0;
                worksheet.Cells[2, 0].Value = 3.0;
                int row = 10;
                System.Func<string, object> eval = formula =>
                {
                    worksheet.Cells[row, 3].Formula = "=" + formula;
                    return worksheet.Cells[row++, 3].Value;
                };
                Assert.Equal(6.0, eval("SUMPRODUCT({1,2,3})"));
                Assert.Equal(12.0, eval("SUMPRODUCT(A1:A3*2)"));
                Assert.Equal(14.0, eval("SUMPRODUCT({1;2;3},A1:A3)"));
                Assert.Equal(2.0, eval("MEDIAN({1,2,3})"));
                Assert.Equal(2.0, eval("DEVSQ({1,2,3})"));
                Assert.Equal(0.981980506061966, (double)eval("CORREL({1,2,3},{1,2,4})"), 10);
                Assert.Equal(3.0, eval("MAX({1,2,3})"));
                Assert.Equal(14.0, eval("SUMSQ({1,2,3})"));
                Assert.Equal(0.130662386288507, (double)eval("IRR({-10,6,6})"), 10);
                Assert.Equal(0.122497216032182, (double)eval("MIRR({-10,6,6},0.1,0.1)"), 10);
                Assert.Equal(false, eval("AND({TRUE,FALSE})"));
                Assert.Equal("123", eval("CONCAT({1,2,3})"));
                Assert.Equal("1,2,3", eval("TEXTJOIN(\",\",TRUE,{1,2,3})"));
                Assert.Equal(0.5, eval("PERCENTRANK({1,2,3},2)"));
                Assert.Equal(1.0, eval("CHITEST({1,2},{1,2})"));
            }
        }

        // COUNT/COUNTA/PRODUCT/SKEW/PROB, the matrix functions and SORT/SORTBY/UNIQUE read arrays under kinds no value takes
        [Fact]
        public void CountProductMatrixAndSortFunctionsReadArrays()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[1, 0].Value = 2.0;
                worksheet.Cells[0, 1].Value = 1.0;
                worksheet.Cells[1, 1].Value = 2.0;
                int row = 10;
                System.Func<string, object> eval = formula =>
                {
                    worksheet.Cells[row, 3].Formula = "=" + formula;
                    return worksheet.Cells[row++, 3].Value;
                };
                Assert.Equal(3.0, eval("COUNT({1,2,3})"));
                Assert.Equal(3.0, eval("COUNTA({1,2,3})"));
                Assert.Equal(6.0, eval("PRODUCT({1,2,3})"));
                Assert.Equal(0.752837199131726, (double)eval("SKEW({1,2,3,5})"), 10);
                Assert.Equal(0.3, (double)eval("PROB({1,2,3},{0.2,0.3,0.5},2)"), 10);
                Assert.Equal(-2.0, (double)eval("MDETERM({1,2;3,4})"), 10);
                Assert.Equal(7.0, eval("INDEX(MMULT({1,2;3,4},{1;1}),2)"));
                Assert.Equal(4.0, eval("INDEX(MMULT(A1:B2,{1;1}),2)"));
                Assert.Equal(8.0, (double)eval("INDEX(GROWTH({1,2,4},{1,2,3},{4}),1)"), 10);
                Assert.Equal(1.0, eval("INDEX(SORT({3,1,2},1,1,TRUE),1)"));
                Assert.Equal(1.0, eval("INDEX(SORTBY({3;1;2},{3;1;2}),1)"));
                Assert.Equal(2.0, eval("ROWS(UNIQUE({1;1;2}))"));
            }
        }

        // CONCAT and TEXTJOIN had no case for a union of areas; an unquoted sheet name was parsed as a cell (SHEET1) and the
        // range operator did not take the sheet-qualified left side as the engine hands it (Sheet1!A1:A3)
        [Fact]
        public void UnionsInTextFunctionsAndSheetQualifiedRangesAreRead()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[1, 0].Value = 2.0;
                worksheet.Cells[2, 0].Value = 3.0;
                int row = 10;
                System.Func<string, object> eval = formula =>
                {
                    worksheet.Cells[row, 3].Formula = "=" + formula;
                    return worksheet.Cells[row++, 3].Value;
                };
                Assert.Equal("123", eval("CONCAT((A1,A2,A3))"));
                Assert.Equal("1,2,3", eval("TEXTJOIN(\",\",TRUE,(A1,A2,A3))"));
                Assert.Equal(2.0, eval(worksheet.Name + "!A2"));
                Assert.Equal(6.0, eval("SUM(" + worksheet.Name + "!A1:A3)"));
                Assert.Equal(3.0, eval("ROWS('" + worksheet.Name + "'!A1:A3)"));
            }
        }

        // ColumnData.SetExpression kept the replaced formula's calculated state (the single-cell form did not reset the slot)
        [Fact]
        public void AFormulaReplacedAfterItsValueWasReadIsCalculatedAgain()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[2, 0].Value = 3.0;
                worksheet.Cells[5, 3].Formula = "=A1";
                Assert.Equal(1.0, worksheet.Cells[5, 3].Value);
                worksheet.Cells[5, 3].Formula = "=A3";
                Assert.Equal(3.0, worksheet.Cells[5, 3].Value);
            }
        }

        // SUM read the plain and the multi-area reference, the 3D one and arrays under names no value takes; IRR its multi-area one
        [Fact]
        public void SumAndIrrReadAUnionOfAreas()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[1, 0].Value = 2.0;
                worksheet.Cells[2, 0].Value = 3.0;
                worksheet.Cells[0, 1].Value = -10.0;
                worksheet.Cells[1, 1].Value = 6.0;
                worksheet.Cells[2, 1].Value = 6.0;
                worksheet.Cells[5, 3].Formula = "=SUM((A1:A2,A3),1)";
                Assert.Equal(7.0, worksheet.Cells[5, 3].Value);
                worksheet.Cells[6, 3].Formula = "=SUM(A1:A3,{1,2})";
                Assert.Equal(9.0, worksheet.Cells[6, 3].Value);
                worksheet.Cells[7, 3].Formula = "=IRR((B1:B2,B3))";
                Assert.Equal(0.130662386288507, (double)worksheet.Cells[7, 3].Value, 10);
            }
        }

        // AVERAGE read arrays as a CellRange object (NullReference) and its multi-area/3D references under names no value takes
        [Fact]
        public void AverageReadsAnArrayAndAUnionOfAreas()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[1, 0].Value = 2.0;
                worksheet.Cells[2, 0].Value = 4.0;
                worksheet.Cells[5, 3].Formula = "=AVERAGE({1,2,6})";
                Assert.Equal(3.0, worksheet.Cells[5, 3].Value);
                worksheet.Cells[6, 3].Formula = "=AVERAGE((A1,A2:A3))";
                Assert.Equal(7.0 / 3, (double)worksheet.Cells[6, 3].Value, 10);
                worksheet.Cells[7, 3].Formula = "=AVEDEV({1,2,3})";
                Assert.Equal(2.0 / 3, (double)worksheet.Cells[7, 3].Value, 10);
            }
        }

        [Fact]
        public void SparklineGroupIsAddedFromAnA1Source()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.ActiveSheet.SetValue(0, 0, 1.0);
                spread.ActiveSheet.SetValue(0, 1, 3.0);
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                ISparklineGroup group = worksheet.Range("D1").SparklineGroups.Add(SparkType.Line, "A1:C1");
                Assert.Equal(1, group.Count);
            }
        }

        // 154 had no writer of the workbook and worksheet parts, so SaveAs of an xlsx returned false with nothing written
        [Fact]
        public void TheBridgedWorkbookSavesAsXlsxAndOpensAgain()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.Sheets.Add(new SheetView("Data"));
                SheetView sheet = spread.Sheets[1];
                sheet.SetValue(0, 0, 2.0);
                sheet.SetValue(1, 0, "text");
                sheet.SetValue(2, 0, true);
                sheet.SetFormula(3, 0, "=A1*21");
                sheet.SetFormula(4, 0, "=A2&\"!\"");
                spread.ActiveSheetIndex = 1;
                IWorkbook book = spread.AsWorkbook();
                // the merge's own clearing of its inner cells split it again while Reference.IsOverlapped meant any shared cell
                Assert.True(book.ActiveSheet.Cells[0, 1, 1, 2].Merge());
                Assert.True(book.ActiveSheet.Cells[1, 2].MergeCells);
                var stream = new System.IO.MemoryStream();
                Assert.True(book.SaveAs(stream, GrapeCity.Spreadsheet.IO.FileFormat.OpenXMLWorkbook));
                using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(stream.ToArray())))
                using (var part = new System.IO.StreamReader(zip.GetEntry("xl/worksheets/sheet2.xml").Open()))
                    Assert.Contains("<mergeCell ref=\"B1:C2\" />", part.ReadToEnd());

                stream.Position = 0;
                IWorkbook loaded = Factory.CreateWorkbookSet().Workbooks.Open(stream, null, false);
                Assert.Equal(new[] { "Sheet1", "Data" }, new[] { loaded.Worksheets[0].Name, loaded.Worksheets[1].Name });
                Assert.Equal("Data", loaded.ActiveSheet.Name);
                IWorksheet back = loaded.Worksheets[1];
                Assert.Equal(2.0, back.Cells[0, 0].Value);
                Assert.Equal("text", back.Cells[1, 0].Value);
                Assert.Equal(true, back.Cells[2, 0].Value);
                Assert.Equal("A1*21", back.Cells[3, 0].Formula.TrimStart('='));
                Assert.Equal(42.0, back.Cells[3, 0].Value);
                Assert.Equal("text!", back.Cells[4, 0].Value);
            }
        }
    }
}
