using System;
using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class FormulaEngineTests
    {
        // The engine reads cells through IReferenceSource, which its host (a worksheet) hands in;
        // this sheet holds a few numbers and texts.
        private sealed class Sheet : IReferenceSource
        {
            private readonly object[,] _cells = new object[10, 10];

            public object this[int row, int column] { set => _cells[row, column] = value; }

            public string Name => "Sheet1";
            public bool Supports3DReference => false;
            public int RowCount => 1048576;
            public int ColumnCount => 16384;
            public bool Date1904 => false;
            public WorkbookCompatibility Compatibility => WorkbookCompatibility.Version1;
            public bool IsUndefined() => false;
            public int Get3DReferenceIndex() => -1;
            public int CompareTo(object obj) => ReferenceEquals(obj, this) ? 0 : 1;

            private object Cell(int row, int column) => row < 10 && column < 10 ? _cells[row, column] : null;

            public void GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue result) => result.SetValue(Cell(row, column));
            public void GetValue(IEvaluationContext context, int row, int column, ref CellValue result) => result.SetValue(Cell(row, column));

            public void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool keepEmptyValue = false)
            {
                for (int r = row; r <= row2; r++)
                    for (int c = column; c <= column2; c++)
                        result[r - row, c - column].SetValue(Cell(r, c));
            }

            public void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] result, int index = 0)
            {
                for (int r = row; r <= row2; r++)
                    for (int c = column; c <= column2; c++)
                        result[index++].SetValue(Cell(r, c));
            }

            public string GetText(IEvaluationContext context, int row, int column) => Cell(row, column)?.ToString();
            public void EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2) { }
            public Expression GetReferenceExpression(FormulaEngine formulaEngine) => null;
            public Expression GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2) => null;
            public Expression GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, Expression expression) => null;
        }

        private static object Evaluate(string formula, Sheet sheet, FormulaEngine engine = null, _ICalcEngineLanguagePackage languagePackage = null)
        {
            engine = engine ?? new FormulaEngine();
            engine.EnterContext(sheet, 5, 5);
            Assert.True(engine.Parse(formula, out Expression expression, true), formula);
            var context = new EvaluationContext(null, languagePackage);
            context.EnterContext(sheet, 5, 5);
            var result = new Value();
            expression.EvaluateCore(context, result);
            if (result._valueType >= GrapeCity.CalcEngine.ValueType.ValuesArray)
                result.ReadValueFromNonPrimitive(context);
            return context.Error != CalcError.None ? context.Error : result.GetValue();
        }

        [Fact]
        public void ReferenceReadAsArrayTakesTheCellAtTheArrayOffset()
        {
            var sheet = new Sheet { [0, 1] = 1d, [0, 2] = 2d, [0, 3] = 3d };
            var context = new EvaluationContext(null, null);
            context.EnterContext(sheet, 5, 5);
            context._arrayColumnOffset = 1;
            var value = new Value();
            value.SetReference(0, 1, 0, 3, sheet);
            Assert.Equal(2d, value.GetNumber(context, refAsArray: true));
            context._arrayColumnOffset = 3;
            value.SetReference(0, 1, 0, 3, sheet);
            value.GetNumber(context, refAsArray: true);
            Assert.Equal(CalcError.NotAvailable, context.Error);
        }

        [Fact]
        public void FormulaWithReferencesAndFunctionsIsParsedUnparsedAndEvaluated()
        {
            var sheet = new Sheet { [0, 0] = 1d, [1, 0] = 2d, [2, 0] = 4d, [0, 1] = "abc" };
            var engine = new FormulaEngine();
            engine.EnterContext(sheet, 5, 5);
            Assert.True(engine.Parse("=INDEX(A1:A3,3)*2+LEN(B1)", out Expression expression, true));
            Assert.Equal("INDEX(A1:A3,3)*2+LEN(B1)", engine.Unparse(expression));

            Assert.Equal(11d, Evaluate("=INDEX(A1:A3,3)*2+LEN(B1)", sheet));
            Assert.Equal(7d, Evaluate("=1+2*3", sheet));
            Assert.Equal("abcX", Evaluate("=B1&\"X\"", sheet));
            Assert.Equal(true, Evaluate("=IF(A2>A1,TRUE,FALSE)", sheet));
            Assert.Equal(0.5, Evaluate("=50%", sheet));
        }

        [Fact]
        public void ErrorsOfFormulas()
        {
            var sheet = new Sheet { [0, 0] = 0d };
            var engine = new FormulaEngine();
            Assert.False(engine.Parse("=1+", out _, true));
            Assert.False(engine.Parse("=SUM(1", out _, true));
            Assert.False(engine.Parse("=)", out _, true));
            Assert.Equal(CalcError.DivideByZero, Evaluate("=1/A1", sheet));
            Assert.Equal(CalcError.Value, Evaluate("=\"a\"+1", sheet));
        }

        // CODE and CHAR read characters in the code page of the workbook set's language package.
        [Fact]
        public void CodeAndCharUseTheLanguagePackagesCodePage()
        {
            var sheet = new Sheet();
            var english = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            Assert.Equal(65d, Evaluate("=CODE(\"A\")", sheet, null, english));
            Assert.Equal("\u00C8", Evaluate("=CHAR(200)", sheet, null, english));
            Assert.Equal(CalcError.Value, Evaluate("=CHAR(256)", sheet, null, english));
        }

        // WORKDAY going backwards steps over the weekend and a holiday before the start date.
        [Fact]
        public void WorkdayGoesBackwardOverWeekendAndHolidays()
        {
            var sheet = new Sheet { [0, 0] = 45296d };   // Friday 5 January 2024
            Assert.Equal(45296d, Evaluate("=WORKDAY(45299,-1)", sheet));
            Assert.Equal(45295d, Evaluate("=WORKDAY(45299,-1,A1)", sheet));
        }

        [Fact]
        public void CeilingMathWithOneArgumentRoundsUp()
        {
            Assert.Equal(3d, Evaluate("=CEILING.MATH(2.3)", new Sheet()));
        }

        [Fact]
        public void FilterXmlGivesValueForABadQuery()
        {
            Assert.Equal(CalcError.Value, Evaluate("=FILTERXML(\"<a><b>1</b></a>\",\"//b[\")", new Sheet()));
        }

        // A cumulative flag read from a date cell ends the argument loop instead of hanging it.
        [Fact]
        public void TDistReadsADateCumulativeFlag()
        {
            var sheet = new Sheet { [0, 0] = new DateTime(2020, 1, 1) };
            var run = System.Threading.Tasks.Task.Run(() => Evaluate("=T.DIST(1,2,A1)", sheet));
            Assert.True(run.Wait(10000));
            Assert.Equal((double)Evaluate("=T.DIST(1,2,TRUE)", sheet), (double)run.Result, 12);
        }

        // A reference to an empty cell is read as the complex number zero.
        [Fact]
        public void ImaginaryFunctionsReadAnEmptyCellAsZero()
        {
            var sheet = new Sheet();
            Assert.Equal(0d, Evaluate("=IMREAL(A1)", sheet));
            Assert.Equal("-1-i", Evaluate("=IMSUB(A1,\"1+i\")", sheet));
            Assert.Equal("0", Evaluate("=IMTAN(A1)", sheet));
        }

        // With payments at the start of each period the first payment holds no interest.
        [Fact]
        public void IpmtWithPaymentsAtPeriodStart()
        {
            var sheet = new Sheet();
            Assert.Equal(0d, Evaluate("=IPMT(0.1,1,3,1000,0,1)", sheet));
            Assert.Equal(-63.4441, (double)Evaluate("=IPMT(0.1,2,3,1000,0,1)", sheet), 4);
        }

        // With no match, SWITCH gives its trailing default.
        [Fact]
        public void SwitchFallsBackToItsDefault()
        {
            Assert.Equal("z", Evaluate("=SWITCH(3,1,\"a\",2,\"b\",\"z\")", new Sheet()));
        }

        // A delimiter at the last character ends the search; too few delimiters is not found.
        [Fact]
        public void TextBeforeAnInstancePastTheLastDelimiterIsNotFound()
        {
            Assert.Equal(CalcError.NotAvailable, Evaluate("=TEXTBEFORE(\"a-b-\",\"-\",3)", new Sheet()));
            Assert.Equal(CalcError.NotAvailable, Evaluate("=TEXTBEFORE(\"-a\",\"-\",-2)", new Sheet()));
        }

        // A reference over two sheets is written with ':' between the sheet names.
        [Fact]
        public void UnparseSeparatesTheTwoSheetsOfARange()
        {
            var sheet = new Sheet();
            Assert.Equal("Sheet1:Sheet1!$A$1:$B$2", FormulaEngine.UnparseA1Reference(new RangeReference(0, 0, 1, 1), sheet, sheet));
        }

        // Copying from a position inside a block starts at that position, not at the block's first slot.
        [Fact]
        public void CopyToFromAnUnalignedStartTakesTheItemsFromThere()
        {
            var segments = new SegmentArray<string>(10) { [1] = "b", [2] = "c" };
            var sparse = new SparseArray<string>(10) { [1] = "b", [2] = "c" };
            var copied = new string[2];
            segments.CopyTo(copied, 0, 2, 1);
            Assert.Equal(new[] { "b", "c" }, copied);
            copied = new string[2];
            sparse.CopyTo(copied, 0, 2, 1);
            Assert.Equal(new[] { "b", "c" }, copied);
        }
    }
}
