using System;
using System.IO;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine;
using Xunit;

namespace Infragistics.Documents.Excel.Tests
{
    public class FormulaTests
    {
        private static object Calculate(string formula, params object[] columnA)
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("Sheet1");
            for (int i = 0; i < columnA.Length; i++)
                sheet.Rows[i].Cells[0].Value = columnA[i];
            sheet.GetCell("C1").ApplyFormula(formula);
            return sheet.GetCell("C1").Value;
        }

        /// <summary>A cell holding an error gives one of the ErrorValue instances.</summary>
        private static ErrorValue ErrorOf(object value)
        {
            return Assert.IsType<ErrorValue>(value);
        }

        [Fact]
        public void OperatorsFollowExcelPrecedenceAndErrors()
        {
            // Negation binds tighter than ^ in Excel: -2^2 is 4.
            Assert.Equal(9.0, Calculate("=-2^2*2+1"));
            Assert.Equal(0.5, Calculate("=50%"));
            Assert.Equal(true, Calculate("=\"b\">\"A\""));
            Assert.Same(ErrorValue.DivisionByZero, ErrorOf(Calculate("=A1/A2", 1.0, 0.0)));
            Assert.Same(ErrorValue.WrongOperandType, ErrorOf(Calculate("=A1+1", "text")));
            Assert.Same(ErrorValue.WrongFunctionName, ErrorOf(Calculate("=NOSUCHFUNCTION(1)")));
            Assert.Same(ErrorValue.ValueRangeOverflow, ErrorOf(Calculate("=FACT(A1)", -1.0)));
        }

        [Fact]
        public void RegionArgumentsAreFlattenedOnlyWhereTheFunctionTakesThem()
        {
            // MEDIAN skips text in a region; FACT takes one value, so a region is an error.
            Assert.Equal(2.0, Calculate("=MEDIAN(A1:A4)", 1.0, "x", 2.0, 3.0));
            Assert.Same(ErrorValue.WrongOperandType, ErrorOf(Calculate("=FACT(A1:A2)", 1.0, 2.0)));
        }

        [Fact]
        public void CommonFunctionsCalculateAndSaveToXls()
        {
            Assert.Equal(6.0, Calculate("=SUM(A1:A3,1)", 2.0, "x", 3.0));
            Assert.Equal(2.5, Calculate("=AVERAGE(A1:A3)", 2.0, "x", 3.0));
            Assert.Equal(3.0, Calculate("=MAX(A1:A3)", 2.0, "x", 3.0));
            Assert.Equal(2.0, Calculate("=COUNT(A1:A3)", 2.0, "x", 3.0));
            Assert.Equal("no", Calculate("=IF(A1>2,\"yes\",\"no\")", 2.0));
            Assert.Equal(2.68, Calculate("=ROUND(2.675,2)"));
            Assert.Equal(-1300.0, Calculate("=ROUND(-1250,-2)"));

            Workbook workbook = new Workbook(WorkbookFormat.Excel97To2003);
            workbook.Worksheets.Add("Sheet1").GetCell("A1").ApplyFormula("=SUM(1,2)");
            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            stream.Position = 0;
            Worksheet loaded = Workbook.Load(stream).Worksheets[0];
            Assert.Equal("=SUM(1,2)", loaded.GetCell("A1").Formula.ToString());
            Assert.Equal(3.0, loaded.GetCell("A1").Value);
        }

        [Fact]
        public void CircularReferenceGivesZero()
        {
            Assert.Equal(1.0, Calculate("=C1+1"));
        }

        [Fact]
        public void InvalidFormulaTextIsRefused()
        {
            Assert.Throws<FormulaParseException>(() => Formula.Parse("A1+1", CellReferenceMode.A1));
            Assert.Throws<FormulaParseException>(() => Formula.Parse("=SUM(A1", CellReferenceMode.A1));
            Assert.Throws<FormulaParseException>(() => Formula.Parse("=\"open", CellReferenceMode.A1));
        }

        [Fact]
        public void XlsKeepsReferencesToOtherSheetsAndRefusesFunctionsItCantStore()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel97To2003);
            workbook.Worksheets.Add("Sheet1").GetCell("A1").ApplyFormula("='Other data'!B2*2");
            workbook.Worksheets.Add("Other data").GetCell("B2").Value = 21.0;

            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            stream.Position = 0;
            Workbook loaded = Workbook.Load(stream);
            Assert.Equal("='Other data'!B2*2", loaded.Worksheets[0].GetCell("A1").Formula.ToString());
            Assert.Equal(42.0, loaded.Worksheets[0].GetCell("A1").Value);

            // XOR came after the 97-2003 format: it has no number there.
            workbook.Worksheets[0].GetCell("A2").ApplyFormula("=XOR(TRUE,FALSE)");
            Assert.Equal(true, workbook.Worksheets[0].GetCell("A2").Value);
            Assert.Throws<NotSupportedException>(() => workbook.Save(new MemoryStream()));
        }

        [Fact]
        public void ProbabilityOfARangeReadsBothRegionsItemByItem()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("Sheet1");
            double[] values = { 1, 2, 3, 4 };
            double[] probabilities = { 0.1, 0.2, 0.3, 0.4 };
            for (int i = 0; i < values.Length; i++)
            {
                sheet.Rows[i].Cells[0].Value = values[i];
                sheet.Rows[i].Cells[1].Value = probabilities[i];
            }

            sheet.GetCell("D1").ApplyFormula("=PROB(A1:A4,B1:B4,2,3)");
            Assert.Equal(0.5, Convert.ToDouble(sheet.GetCell("D1").Value), 12);

            // Without an upper limit only the lower limit's own value counts.
            sheet.GetCell("D2").ApplyFormula("=PROB(A1:A4,B1:B4,4)");
            Assert.Equal(0.4, Convert.ToDouble(sheet.GetCell("D2").Value), 12);

            // Probabilities that do not add up to 1, and regions of different sizes, are errors.
            sheet.Rows[3].Cells[1].Value = 0.5;
            Assert.Same(ErrorValue.ValueRangeOverflow, ErrorOf(sheet.GetCell("D1").Value));
            sheet.GetCell("D3").ApplyFormula("=PROB(A1:A4,B1:B3,1)");
            Assert.Same(ErrorValue.ArgumentOrFunctionNotAvailable, ErrorOf(sheet.GetCell("D3").Value));
        }

        [Fact]
        public void YearFractionFollowsTheDayCountBasis()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("Sheet1");
            sheet.GetCell("A1").Value = new DateTime(2012, 1, 1);
            sheet.GetCell("A2").Value = new DateTime(2012, 7, 30);

            sheet.GetCell("B1").ApplyFormula("=YEARFRAC(A1,A2)");
            Assert.Equal(209 / 360.0, Convert.ToDouble(sheet.GetCell("B1").Value), 12);
            sheet.GetCell("B2").ApplyFormula("=YEARFRAC(A2,A1,1)");
            Assert.Equal(211 / 366.0, Convert.ToDouble(sheet.GetCell("B2").Value), 12);
            sheet.GetCell("B3").ApplyFormula("=YEARFRAC(A1,A2,3)");
            Assert.Equal(211 / 365.0, Convert.ToDouble(sheet.GetCell("B3").Value), 12);
            sheet.GetCell("B4").ApplyFormula("=YEARFRAC(A1,A2,5)");
            Assert.Same(ErrorValue.ValueRangeOverflow, ErrorOf(sheet.GetCell("B4").Value));
        }

        [Fact]
        public void FormatChangeToXlsIsRefusedPastItsRows()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            workbook.Worksheets.Add("Sheet1").Rows[70000].Cells[0].Value = 1.0;
            Assert.Throws<InvalidOperationException>(() => workbook.SetCurrentFormat(WorkbookFormat.Excel97To2003));
            Assert.Equal(WorkbookFormat.Excel2007, workbook.CurrentFormat);
        }

        [Fact]
        public void DateRollsMonthAndDayBelowOneBackIntoEarlierMonths()
        {
            // Serial numbers of 1 December 2007 and 29 February 2008.
            Assert.Equal(39417.0, Calculate("=DATE(2008,0,1)"));
            Assert.Equal(39507.0, Calculate("=DATE(2008,3,0)"));
        }

        [Fact]
        public void CritBinomSearchesFromItsStartToTheLeastCountForLargeTrialCounts()
        {
            Assert.Equal(4, Convert.ToInt32(Calculate("=CRITBINOM(1030,0.01,0.01)")));
        }

        [Fact]
        public void FactorialsOfNumbersPastTheIntRangeAreNumErrors()
        {
            Assert.Same(ErrorValue.ValueRangeOverflow, ErrorOf(Calculate("=FACT(1E10)")));
            Assert.Same(ErrorValue.ValueRangeOverflow, ErrorOf(Calculate("=FACT(1E30)")));
            Assert.Same(ErrorValue.ValueRangeOverflow, ErrorOf(Calculate("=FACTDOUBLE(1E10)")));
        }

        [Fact]
        public void ImArgumentOfZeroIsDivisionByZero()
        {
            Assert.Same(ErrorValue.DivisionByZero, ErrorOf(Calculate("=IMARGUMENT(\"0\")")));
        }

        [Fact]
        public void LcmOfNumbersWhoseProductPassesTheIntRange()
        {
            Assert.Equal(120000, Convert.ToInt32(Calculate("=LCM(60000,40000)")));
            Assert.Equal(10000100000, Convert.ToInt64(Calculate("=LCM(100000,100001)")));
        }
    }
}
