using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class SpreadsheetTests
    {
        // The spreadsheet job: values and a formula go into a sheet, the workbook calculates,
        // is saved as xlsx and opened again, and the values and the formula come back.
        [Fact]
        public void CalculatedWorkbookRoundTripsThroughXlsx()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["A2"].Value = 40;
            sheet.Range["A3"].Formula = "=SUM(A1:A2)";
            sheet.Range["B1"].Value = "text";
            sheet.Range["B3"].Formula = "=IF(A3>40,\"big\",\"small\")";
            sheet.Range["C1:C2"].Formula = "=A1*10";
            workbook.Calculate();
            Assert.Equal(42d, sheet.Range["A3"].Value);

            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Xlsx);
            stream.Position = 0;

            var loaded = new Workbook();
            loaded.Open(stream, OpenFileFormat.Xlsx);
            IWorksheet back = loaded.Worksheets[0];
            Assert.Equal(2d, back.Range["A1"].Value);
            Assert.Equal("text", back.Range["B1"].Value);
            Assert.Equal("=SUM(A1:A2)", back.Range["A3"].Formula);
            Assert.Equal(42d, back.Range["A3"].Value);
            Assert.Equal("big", back.Range["B3"].Value);
            Assert.Equal(400d, back.Range["C2"].Value);
        }

        // CSV: the sheet's values and the calculated formula value go out as text and come back.
        [Fact]
        public void CalculatedSheetRoundTripsThroughCsv()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["A2"].Value = 40;
            sheet.Range["A3"].Formula = "=SUM(A1:A2)";
            sheet.Range["B1"].Value = "text";
            sheet.Range["B2"].Value = 0.25;
            sheet.Range["B3"].Value = 1234.5;
            sheet.Range["B3"].NumberFormat = "#,##0.00";
            workbook.Calculate();

            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Csv);
            string csv = new StreamReader(new MemoryStream(stream.ToArray())).ReadToEnd();
            Assert.Equal("2,text|40,0.25|42,\"1,234.50\"|", csv.Replace(System.Environment.NewLine, "|"));
            stream.Position = 0;

            var loaded = new Workbook();
            loaded.Open(stream, OpenFileFormat.Csv);
            IWorksheet back = loaded.Worksheets[0];
            Assert.Equal(2d, back.Range["A1"].Value);
            Assert.Equal("text", back.Range["B1"].Value);
            Assert.Equal(42d, back.Range["A3"].Value);
        }

        // PDF, unlicensed: the cells' text and the calculated value are on the page, under the evaluation notice.
        [Fact]
        public void CalculatedSheetSavesAsPdf()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["A2"].Value = 40;
            sheet.Range["A3"].Formula = "=SUM(A1:A2)";
            sheet.Range["B1"].Value = "text";
            workbook.Calculate();

            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Pdf);
            stream.Position = 0;
            var pdf = new GrapeCity.Documents.Pdf.EldeRaDocument();
            pdf.Load(stream);
            string text = pdf.Pages[0].GetText();
            Assert.Contains("text", text);
            Assert.Contains("42", text);
            Assert.Contains("Unlicensed copy", text);
        }

        // PDF of a sheet wider than it is tall (a 5-column header over 2 item rows): every cell's text is on the page,
        // read back with pdftotext.
        [Fact]
        public void WideSheetSavesAsPdf()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Range["A1:E3"].Value = new object[,] {
                { "Code", "Name", "Unit", "Price", "Stock" }, { "P1", "Bolt", "pcs", 2.5, 10 }, { "P2", "Nut", "box", 4.25, 20 } };
            string file = Path.GetTempFileName();
            workbook.Save(file, SaveFileFormat.Pdf);
            var info = new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            string text;
            using (var tool = System.Diagnostics.Process.Start(info))
                text = tool.StandardOutput.ReadToEnd();
            File.Delete(file);
            foreach (string cell in new[] { "Code", "Name", "Unit", "Price", "Stock", "P1", "Bolt", "pcs", "2.5", "10", "P2", "Nut", "box", "4.25", "20" })
                Assert.Contains(cell, text);
        }

        // A default formula (DefaultValue "=...") reads its relative references from its own cell,
        // as a plain formula does, and comes back from JSON (the sheet's defaultData).
        [Fact]
        public void DefaultFormulaReadsFromItsCell()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["A2"].Value = 40;
            sheet.Range["A3"].DefaultValue = "=SUM(A1:A2)";
            workbook.Calculate();
            Assert.Equal(42d, sheet.Range["A3"].Value);

            var loaded = new Workbook();
            loaded.FromJson(workbook.ToJson());
            loaded.Worksheets[0].Range["A1"].Value = 3;
            loaded.Calculate();
            Assert.Equal(43d, loaded.Worksheets[0].Range["A3"].Value);
        }

        // JSON and SJS: a plain and an array formula come back as such and calculate anew.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FormulasRoundTripThroughJson(bool sjs)
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["A2"].Value = 40;
            sheet.Range["D3"].Formula = "=SUM(A1:A2)";
            sheet.Range["E1:E2"].FormulaArray = "=A1:A2*2";
            workbook.Calculate();

            var loaded = new Workbook();
            if (sjs)
            {
                var stream = new MemoryStream();
                workbook.Save(stream, SaveFileFormat.Sjs);
                stream.Position = 0;
                loaded.Open(stream, OpenFileFormat.Sjs);
            }
            else
                loaded.FromJson(workbook.ToJson());
            IWorksheet back = loaded.Worksheets[0];
            back.Range["A1"].Value = 3;
            loaded.Calculate();
            Assert.Equal(43d, back.Range["D3"].Value);
            Assert.True(back.Range["E1"].HasArray);
            Assert.Equal(6d, back.Range["E1"].Value);
        }

        // Comparison operators are binary operators, below arithmetic: A1+1>2 is (A1+1)>2.
        [Fact]
        public void ComparisonFormulaCalculates()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["B1"].Formula = "=IF(A1+1>2,\"big\",\"small\")";
            sheet.Range["B2"].Formula = "=A1<>2";
            workbook.Calculate();
            Assert.Equal("big", sheet.Range["B1"].Value);
            Assert.Equal(false, sheet.Range["B2"].Value);
        }

        // Renaming a sheet carries the other sheets' references to it along.
        [Fact]
        public void RenamedSheetKeepsReferencesToIt()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Range["B1"].Value = 2;
            IWorksheet other = workbook.Worksheets.Add();
            other.Range["A1"].Formula = "=Sheet1!B1+1";
            workbook.Worksheets[0].Name = "Data";
            workbook.Calculate();
            Assert.Equal("=Data!B1+1", other.Range["A1"].Formula);
            Assert.Equal(3d, other.Range["A1"].Value);
        }

        // INDIRECT reads the cells its text names (an address, not only a defined name).
        [Fact]
        public void IndirectReadsTheAddressedCells()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["B1"].Value = 7;
            sheet.Range["B2"].Value = 3;
            sheet.Range["A1"].Formula = "=SUM(INDIRECT(\"B\"&\"1:B2\"))";
            workbook.Calculate();
            Assert.Equal(10d, sheet.Range["A1"].Value);
        }

        // Formula cells go out with their calculated values, which a reader that does not calculate sees.
        [Fact]
        public void XlsxHoldsTheFormulasCalculatedValues()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 2;
            sheet.Range["A2"].Value = 40;
            sheet.Range["A3"].Formula = "=SUM(A1:A2)";
            sheet.Range["B3"].Formula = "=IF(A1<5,\"a&b\",\"small\")";
            sheet.Range["C3"].Formula = "=A1>1";
            sheet.Range["D3"].Formula = "=1/0";
            workbook.Calculate();
            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Xlsx);

            stream.Position = 0;
            using (var document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(stream, false))
            {
                var part = document.WorkbookPart.WorksheetParts.First();
                var cells = part.Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Cell>().Where(c => c.CellFormula != null).ToDictionary(c => c.CellReference.Value);
                Assert.Equal("42", cells["A3"].CellValue.Text);
                Assert.Equal("A1<5", cells["B3"].CellFormula.Text.Substring(3, 4));
                Assert.Equal("a&b", cells["B3"].CellValue.Text);
                Assert.Equal(DocumentFormat.OpenXml.Spreadsheet.CellValues.String, cells["B3"].DataType.Value);
                Assert.Equal("1", cells["C3"].CellValue.Text);
                Assert.Equal("#DIV/0!", cells["D3"].CellValue.Text);
            }
        }

        // The saved package passes the Open XML schema check (the theme's format scheme was empty), so office programs
        // open it without a repair.
        [Fact]
        public void XlsxPassesTheSchemaCheck()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Range["A1"].Value = 1;
            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Xlsx);
            stream.Position = 0;
            using (var document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(stream, false))
                Assert.Empty(new DocumentFormat.OpenXml.Validation.OpenXmlValidator().Validate(document).Select(e => e.Path.XPath + " " + e.Description));
        }

        // Open rejects a file format it does not read.
        [Fact]
        public void OpenRejectsAnUnknownFormat()
        {
            var workbook = new Workbook();
            Assert.Throws<System.ArgumentException>(() => workbook.Open(new MemoryStream(new byte[8]), (OpenFileFormat)99));
        }

        // A check box list's items come back from JSON as they were set, and an item given as a plain value in the
        // file is read as an item and kept when the workbook is saved and opened again.
        [Fact]
        public void CheckBoxListItemsRoundTripThroughJson()
        {
            var workbook = new Workbook();
            var cellType = new CheckBoxListCellType();
            cellType.Items.Add(new SelectFieldItem { Text = "A", Value = "a" });
            cellType.Items.Add(new SelectFieldItem { Text = "One", Value = 1d });
            workbook.Worksheets[0].Range["A1"].CellType = cellType;
            string json = workbook.ToJson();
            int items = json.IndexOf("\"items\":[");
            Assert.True(items >= 0);
            json = json.Insert(items + 9, "\"b\",");

            var loaded = new Workbook();
            loaded.FromJson(json);
            var again = new Workbook();
            again.FromJson(loaded.ToJson());
            var back = (CheckBoxListCellType)again.Worksheets[0].Range["A1"].CellType;
            Assert.Equal(new object[] { "b", "a", 1d }, back.Items.Select(i => i.Value));
        }

        // The automatic colour index on one border edge is saved as an automatic colour, and the package passes the
        // schema check.
        [Fact]
        public void AutomaticBorderColorIndexSavesAsAutomatic()
        {
            var workbook = new Workbook();
            IBorder edge = workbook.Worksheets[0].Range["A1"].Borders[BordersIndex.EdgeLeft];
            edge.LineStyle = BorderLineStyle.Thin;
            edge.ColorIndex = -4105;
            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Xlsx);
            stream.Position = 0;
            using (var document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(stream, false))
                Assert.Empty(new DocumentFormat.OpenXml.Validation.OpenXmlValidator().Validate(document).Select(e => e.Path.XPath + " " + e.Description));
        }

        // A busy error in a cell shows as its error text.
        [Fact]
        public void BusyErrorShowsItsErrorText()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Range["A1"].Value = CalcError.Busy;
            Assert.Equal("#BUSY!", workbook.Worksheets[0].Range["A1"].Text);
        }

        // COUNTIF with a logical criterion counts the equal logicals for >= and <=.
        [Fact]
        public void CountIfCountsEqualLogicalsForOrEqualCriteria()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = true;
            sheet.Range["A2"].Value = true;
            sheet.Range["A3"].Value = false;
            sheet.Range["B1"].Formula = "=COUNTIF(A1:A3,\">=TRUE\")";
            sheet.Range["B2"].Formula = "=COUNTIF(A1:A3,\"<=TRUE\")";
            workbook.Calculate();
            Assert.Equal(2d, sheet.Range["B1"].Value);
            Assert.Equal(3d, sheet.Range["B2"].Value);
        }

        // A two-section code whose positive section is a lone # and whose negative section starts with a colour formats.
        [Fact]
        public void CodeWithALoneSharpAndAColouredNegativeSectionFormats()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 5;
            sheet.Range["A1"].NumberFormat = "#;[Red]#";
            Assert.Equal("5", sheet.Range["A1"].Text);
        }

        // A shape moved right after the workbook is opened keeps its size.
        [Fact]
        public void ShapeMovedAfterOpeningKeepsItsSize()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Shapes.AddShape(GrapeCity.Documents.Excel.Drawing.AutoShapeType.Rectangle, 10, 10, 100, 50);
            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Xlsx);
            stream.Position = 0;

            var loaded = new Workbook();
            loaded.Open(stream, OpenFileFormat.Xlsx);
            GrapeCity.Documents.Excel.Drawing.IShape shape = loaded.Worksheets[0].Shapes[0];
            shape.Top = 40;
            Assert.Equal(100, shape.Width, 1);
            Assert.Equal(50, shape.Height, 1);
        }

        // Formula text parses as written: two sign prefixes, and a decimal in an array constant under a comma culture.
        [Fact]
        public void FormulaTextParsesAsWritten()
        {
            Assert.Equal("-+1", GrapeCity.Documents.Excel.Expressions.SyntaxNode.Parse("-+1").ToString());
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("{1.5}", GrapeCity.Documents.Excel.Expressions.SyntaxNode.Parse("{1.5}").ToString());
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // A rule added through its own Add method is counted at once, also when the count was read before.
        [Fact]
        public void RuleAddedAfterReadingTheCountIsCounted()
        {
            var workbook = new Workbook();
            IFormatConditions conditions = workbook.Worksheets[0].Range["A1:A5"].FormatConditions;
            Assert.Equal(0, conditions.Count);
            conditions.AddTop10();
            Assert.Equal(1, conditions.Count);
        }

        // COUNTIFS whose second criteria range has another row count than the first gives #VALUE!.
        [Fact]
        public void CountIfsWithRangesOfOtherRowCountsIsValueError()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:B3"].Value = 1;
            sheet.Range["C1"].Formula = "=COUNTIFS(A1:A3,1,B1:B2,1)";
            workbook.Calculate();
            Assert.Equal(CalcError.Value, sheet.Range["C1"].Value);
        }

        // COMBIN truncates fractional arguments before counting: five choose three and a half is ten.
        [Fact]
        public void CombinTruncatesFractionalArguments()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Formula = "=COMBIN(5,3.5)";
            sheet.Range["A2"].Formula = "=COMBIN(5.5,2)";
            workbook.Calculate();
            Assert.Equal(10d, sheet.Range["A1"].Value);
            Assert.Equal(10d, sheet.Range["A2"].Value);
        }

        // A number after a minus and then a plus prefix keeps the minus.
        [Fact]
        public void MinusThenPlusPrefixKeepsTheSign()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Formula = "=-+5";
            workbook.Calculate();
            Assert.Equal(-5d, sheet.Range["A1"].Value);
        }

        // ARABIC of a lone minus sign gives #VALUE!.
        [Fact]
        public void ArabicOfALoneMinusIsValueError()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Formula = "=ARABIC(\"-\")";
            workbook.Calculate();
            Assert.Equal(CalcError.Value, sheet.Range["A1"].Value);
        }

        // TEXTSPLIT with ignore_empty drops an empty row and keeps the rows after it, and text of
        // delimiters alone gives an error value.
        [Fact]
        public void TextSplitIgnoringEmptyRows()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Formula2 = "=TEXTSPLIT(\"a,b;;c\",\",\",\";\",TRUE,0,\"\")";
            sheet.Range["E1"].Formula2 = "=TEXTSPLIT(\",,\",\",\",\";\",TRUE,0,\"\")";
            workbook.Calculate();
            Assert.Equal("c", sheet.Range["A2"].Value);
            Assert.Equal("#VALUE!", sheet.Range["E1"].Text);
        }

        // LOGEST with y in a row and one row of x per variable fits y = 2 * 3^x1 * 5^x2.
        [Fact]
        public void LogEstWithVariablesInRows()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            double[] x1 = { 1, 2, 3, 4 }, x2 = { 1, 0, 2, 1 };
            for (int i = 0; i < 4; i++)
            {
                sheet.Range[0, i].Value = 2 * System.Math.Pow(3, x1[i]) * System.Math.Pow(5, x2[i]);
                sheet.Range[1, i].Value = x1[i];
                sheet.Range[2, i].Value = x2[i];
            }
            sheet.Range["F1"].Formula = "=INDEX(LOGEST(A1:D1,A2:D3),1,1)";
            sheet.Range["F2"].Formula = "=INDEX(LOGEST(A1:D1,A2:D3),1,2)";
            workbook.Calculate();
            Assert.Equal(5.0, (double)sheet.Range["F1"].Value, 9);
            Assert.Equal(3.0, (double)sheet.Range["F2"].Value, 9);
        }

        // T.TEST of type 2 on samples of different sizes uses their pooled variance.
        [Fact]
        public void TTestOfEqualVarianceWithUnequalSizes()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            for (int i = 1; i <= 6; i++)
                sheet.Range["A" + i].Value = i;
            sheet.Range["B1"].Value = 2;
            sheet.Range["B2"].Value = 4;
            sheet.Range["B3"].Value = 9;
            sheet.Range["C1"].Formula = "=T.TEST(A1:A6,B1:B3,2,2)";
            workbook.Calculate();
            Assert.Equal(0.422940926680219, (double)sheet.Range["C1"].Value, 12);
        }

        // A linear gradient's inner stop moves to another inner position, and deleting it keeps the two end stops.
        [Fact]
        public void GradientStopMovesInsideAndIsDeletedAlone()
        {
            var workbook = new Workbook();
            IRange cell = workbook.Worksheets[0].Range["A1"];
            cell.Interior.Pattern = Pattern.LinearGradient;
            IColorStops stops = ((ILinearGradient)cell.Interior.Gradient).ColorStops;
            stops.Add(0.5);
            stops[1].Position = 0.25;
            Assert.Equal(0.25, ((ILinearGradient)cell.Interior.Gradient).ColorStops[1].Position);
            stops[1].Delete();
            IColorStops left = ((ILinearGradient)cell.Interior.Gradient).ColorStops;
            Assert.Equal(new[] { 0d, 1d }, new[] { left[0].Position, left[1].Position });
            Assert.Equal(2, left.Count);
        }

        // A list validation of decimal entries accepts a cell holding one of those numbers.
        [Fact]
        public void ListValidationAcceptsADecimalEntry()
        {
            var workbook = new Workbook();
            IRange cell = workbook.Worksheets[0].Range["A1"];
            cell.Value = 1.5;
            cell.Validation.Add(ValidationType.List, ValidationAlertStyle.Stop, ValidationOperator.Between, "1.5,2.5");
            Assert.True(cell.Validation.Value);
        }

        // A pivot cache whose source is moved to a range on another sheet reads back on that sheet.
        [Fact]
        public void PivotCacheSourceMovedToAnotherSheetReadsBackOnThatSheet()
        {
            var workbook = new Workbook();
            IWorksheet first = workbook.Worksheets[0];
            IWorksheet second = workbook.Worksheets.Add();
            object[,] data = { { "Item", "Amount" }, { "a", 1d }, { "b", 2d } };
            first.Range["A1:B3"].Value = data;
            second.Range["A1:B3"].Value = data;
            IPivotCache cache = workbook.PivotCaches.Create(first.Range["A1:B3"]);
            cache.SourceData = second.Range["A1:B3"];
            Assert.Equal(second.Name, cache.SourceData.Worksheet.Name);
        }

        // Two data fields shown as percent of the grand total each divide by their own total.
        [Fact]
        public void PivotDataFieldsShownAsPercentOfTotalUseTheirOwnTotals()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:C3"].Value = new object[,] { { "Item", "X", "Y" }, { "a", 1d, 10d }, { "b", 3d, 30d } };
            IPivotTable table = workbook.PivotCaches.Create(sheet.Range["A1:C3"]).CreatePivotTable(sheet.Range["E1"]);
            table.PivotFields["Item"].Orientation = PivotFieldOrientation.RowField;
            table.AddDataField(table.PivotFields["X"], "Share of X", ConsolidationFunction.Sum).Calculation = PivotFieldCalculation.PercentOfTotal;
            table.AddDataField(table.PivotFields["Y"], "Share of Y", ConsolidationFunction.Sum).Calculation = PivotFieldCalculation.PercentOfTotal;
            table.Refresh();
            IRange body = table.TableRange1;
            var shares = new System.Collections.Generic.List<double>();
            for (int row = 0; row < body.RowCount; row++)
                for (int column = 0; column < body.ColumnCount; column++)
                    if (body[row, column].Value is double share)
                        shares.Add(share);
            Assert.Equal(new[] { 0.25, 0.25, 0.75, 0.75, 1d, 1d }, shares);
        }
    

        // A header picture locked to its aspect ratio keeps that ratio when resized after the workbook is opened again.
        [Fact]
        public void LockedHeaderPictureKeepsItsRatioAfterReopening()
        {
            var png = new MemoryStream();
            using (var bitmap = new System.Drawing.Bitmap(40, 20))
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            png.Position = 0;
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.PageSetup.CenterHeader = "&G";
            sheet.PageSetup.CenterHeaderPicture.SetGraphicStream(png, GrapeCity.Documents.Excel.Drawing.ImageType.PNG);
            sheet.PageSetup.CenterHeaderPicture.LockAspectRatio = true;
            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Xlsx);
            stream.Position = 0;

            var loaded = new Workbook();
            loaded.Open(stream, OpenFileFormat.Xlsx);
            IGraphic picture = loaded.Worksheets[0].PageSetup.CenterHeaderPicture;
            Assert.True(picture.LockAspectRatio);
            picture.Width = 80;
            Assert.Equal(40d, picture.Height, 3);
        }

        // AVERAGEIF with an error criterion averages the matching error cells, so their error is the result.
        [Fact]
        public void AverageIfWithAnErrorCriterionReturnsTheMatchedError()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 1;
            sheet.Range["A2"].Formula = "=\"a\"+1";
            sheet.Range["A3"].Value = 3;
            sheet.Range["B1"].Formula = "=AVERAGEIF(A1:A3,\"#VALUE!\")";
            workbook.Calculate();
            Assert.Equal(CalcError.Value, sheet.Range["B1"].Value);
        }

        // Cells cut onto another sheet land on cells that a validation rule of that sheet refers to,
        // so its reference is pasted over, as on one sheet.
        [Fact]
        public void CutOntoCellsAnotherSheetsValidationReadsMovesTheCells()
        {
            var workbook = new Workbook();
            IWorksheet source = workbook.Worksheets[0];
            IWorksheet target = workbook.Worksheets.Add();
            source.Range["A1"].Value = 1;
            source.Range["A2"].Value = 2;
            target.Range["D1:D5"].Validation.Add(ValidationType.Custom, ValidationAlertStyle.Stop, ValidationOperator.Between, "=B1>0");
            source.Range["A1:A2"].Cut(target.Range["B1"]);
            Assert.Equal(1d, target.Range["B1"].Value);
            Assert.Equal(2d, target.Range["B2"].Value);
            Assert.Null(source.Range["A1"].Value);
            Assert.Equal("=#REF!>0", target.Range["D5"].Validation.Formula1);
        }

        // Style tables saved to a style sheet and loaded back keep their named styles.
        [Fact]
        public void StyleTablesLoadedFromTheirOwnSheetKeepNamedStyles()
        {
            var tables = new StyleTables();
            int index = tables.Plain.AddStyle(new CellFormat(), true);
            tables.Plain.NamedIndices["Heading"] = index;
            tables.Load(tables.Build());
            Assert.Equal(index, tables.Plain.NamedIndices["Heading"]);
        }

        // A fill written with a background colour but no pattern type reads back as that colour.
        [Fact]
        public void FillWithoutPatternTypeReadsBack()
        {
            var style = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat
            {
                Font = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleDefinitionEntry
                {
                    Definition = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DrawingStyle { Source = "#FF0000" }
                }
            };
            var fill = Assert.IsType<PatternFillStyle>(StyleConverter.ToStyleModel(style).Fill);
            Assert.Equal(FillParts.Background, fill.Flags & FillParts.Background);
        }

        // SEARCH with a star wildcard finds the text the star spans.
        [Fact]
        public void SearchWithAStarWildcardFindsTheText()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Formula = "=SEARCH(\"b*d\",\"abcd\")";
            workbook.Calculate();
            Assert.Equal(2d, sheet.Range["A1"].Value);
        }

        // A print page range that starts at page zero prints the pages it names that exist.
        [Fact]
        public void PrintPageRangeFromPageZeroSavesAsPdf()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = "first";
            sheet.PageSetup.PrintPageRange = "0-1";

            var stream = new MemoryStream();
            workbook.Save(stream, SaveFileFormat.Pdf);
            stream.Position = 0;
            var pdf = new GrapeCity.Documents.Pdf.EldeRaDocument();
            pdf.Load(stream);
            Assert.Contains("first", pdf.Pages[0].GetText());
        }

        // Every sheet of the workbook copied before its first sheet: each sheet is copied once, in order.
        [Fact]
        public void AllSheetsCopiedBeforeTheFirstAreEachCopiedOnce()
        {
            var workbook = new Workbook();
            IWorksheet first = workbook.Worksheets[0];
            IWorksheet second = workbook.Worksheets.Add();
            first.Range["A1"].Value = 1;
            second.Range["A1"].Value = 2;
            IWorksheets copies = workbook.Worksheets.CopyBefore(first);
            Assert.Equal(4, workbook.Worksheets.Count);
            Assert.Equal(2, copies.Count);
            Assert.Equal(1d, copies[0].Range["A1"].Value);
            Assert.Equal(2d, copies[1].Range["A1"].Value);
            Assert.Equal(1d, workbook.Worksheets[0].Range["A1"].Value);
            Assert.Equal(2d, workbook.Worksheets[1].Range["A1"].Value);
        }

        // A 2-D array of times written to a block gives every cell of the block the time format.
        [Fact]
        public void TimesWrittenAsABlockFormatEachOfTheirCells()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            var time = new System.TimeSpan(1, 30, 0);
            sheet.Range["A1:B2"].Value = new System.TimeSpan[,] { { time, time }, { time, time } };
            string format = sheet.Range["A1"].NumberFormat;
            Assert.NotEqual("General", format);
            Assert.Equal(format, sheet.Range["B1"].NumberFormat);
            Assert.Equal(format, sheet.Range["B2"].NumberFormat);
        }

        // A whole number typed into a German workbook that parses its input stays a plain number.
        [Fact]
        public void WholeNumberTextInAGermanWorkbookIsAPlainNumber()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var workbook = new Workbook();
                workbook.AutoParse = true;
                IWorksheet sheet = workbook.Worksheets[0];
                sheet.Range["A1"].Value = "42";
                Assert.Equal(42d, sheet.Range["A1"].Value);
                Assert.Equal("General", sheet.Range["A1"].NumberFormat);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // A table's filters, once read, still give a filter for a column the table gains afterwards.
        [Fact]
        public void TableFiltersReachAColumnAddedAfterReadingThem()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:C3"].Value = new object[,] { { "a", "b", "c" }, { 1d, 2d, 3d }, { 4d, 5d, 6d } };
            ITable table = sheet.Tables.Add(sheet.Range["A1:B3"], true);
            IFilters filters = table.AutoFilter.Filters;
            Assert.False(filters[0].On);
            table.Resize(sheet.Range["A1:C3"]);
            Assert.Equal(3, filters.Count);
            Assert.False(filters[2].On);
        }

        // Characters from the first character of a later rich text run give that character.
        [Fact]
        public void CharactersFromTheStartOfALaterRunGiveThatCharacter()
        {
            var workbook = new Workbook();
            IRange cell = workbook.Worksheets[0].Range["A1"];
            cell.RichText.Add("abc");
            cell.RichText.Add("def");
            Assert.Equal("d", cell.Characters(3, 1).Text);
        }

        // A table's custom filters with whitespace between them read back as just those filters.
        [Fact]
        public void TableCustomFiltersWithWhitespaceReadTheirTwoConditions()
        {
            var filter = new AutoFilterColumn();
            string xml = "<autoFilter ref=\"A1:A5\"><filterColumn colId=\"0\"><customFilters and=\"1\">\n"
                + "  <customFilter operator=\"greaterThan\" val=\"1\"/>\n"
                + "  <customFilter operator=\"lessThan\" val=\"5\"/>\n"
                + "</customFilters></filterColumn></autoFilter>";
            using (var reader = System.Xml.XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                TableXmlLoader.ReadAutoFilterContent(reader, filter);
            }
            var criteria = Assert.IsType<CriteriaFilter>(filter.Cells[0].Criteria).Criteria;
            Assert.Equal(new[] { "1", "5" }, criteria.Select(c => c.Text));
        }

        // A CSV that exactly fills the reader's 64K buffer and ends without a line break keeps its last value.
        [Fact]
        public void CsvFillingTheReadBufferKeepsItsLastValue()
        {
            string csv = string.Concat(Enumerable.Repeat("1\n", 32766)) + "7777";
            var workbook = new Workbook();
            workbook.Open(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(csv)), OpenFileFormat.Csv);
            IWorksheet sheet = workbook.Worksheets[0];
            Assert.Equal(1d, sheet.Range["A32766"].Value);
            Assert.Equal(7777d, sheet.Range["A32767"].Value);
        }

        // A Chinese locale tag without a DBNum setting shows a value with decimals in plain digits.
        [Fact]
        public void ChineseLocaleGeneralShowsDecimalsInPlainDigits()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:A2"].NumberFormat = "[$-804]General";
            sheet.Range["A1"].Value = 0.5;
            sheet.Range["A2"].Value = 12.5;
            Assert.Equal("0.5", sheet.Range["A1"].Text);
            Assert.Equal("12.5", sheet.Range["A2"].Text);
        }
    }
}
