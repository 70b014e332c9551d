using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.Spreadsheet;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.Documents.Tests
{
    // 154's spreadsheet engine as a library user drives it: a workbook set, cells, calculation.
    public class SpreadsheetEngineTests
    {
        // A change reaches the dependents of dependents, and in manual mode Workbook.Calculate() calculates them all.
        [Fact]
        public void ChangeRecalculatesEveryLevelOfDependents()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 1.0;
            sheet.Cells["B1"].Formula = "=A1+1";
            sheet.Cells["C1"].Formula = "=B1*10";
            sheet.Cells["D1"].Formula = "=C1+1";
            sheet.Cells["E1"].Formula = "=SUM(B1:B2)*2";
            Assert.Equal(21.0, sheet.Cells["D1"].Value);
            sheet.Cells["A1"].Value = 2.0;
            Assert.Equal(new object[] { 3.0, 30.0, 31.0, 6.0 }, new[] { sheet.Cells["B1"].Value, sheet.Cells["C1"].Value, sheet.Cells["D1"].Value, sheet.Cells["E1"].Value });

            ((Worksheet)sheet)._workbookSet.CalculationEngine.Calculation = Calculation.Manual;
            sheet.Cells["A1"].Value = 3.0;
            book.Calculate();
            Assert.Equal(new object[] { 4.0, 40.0, 41.0, 8.0 }, new[] { sheet.Cells["B1"].Value, sheet.Cells["C1"].Value, sheet.Cells["D1"].Value, sheet.Cells["E1"].Value });
        }
    
        // A workbook of another writer (an empty <workbookPr/>, a <dimension/> before the sheet data, no styles) opens
        // with its sheets, values and formulas.
        [Fact]
        public void OpensXlsxOfAnotherWriter()
        {
            var stream = new MemoryStream();
            using (var document = SpreadsheetDocument.Create(stream, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new X.Worksheet(new X.SheetDimension { Reference = "A1:B1" }, new X.SheetData(new X.Row(
                    new X.Cell { CellReference = "A1", CellValue = new X.CellValue("2") },
                    new X.Cell { CellReference = "B1", CellFormula = new X.CellFormula("A1*21"), CellValue = new X.CellValue("42") })));
                workbookPart.Workbook = new X.Workbook(new X.WorkbookProperties(),
                    new X.Sheets(new X.Sheet { Name = "Data", SheetId = 1, Id = workbookPart.GetIdOfPart(worksheetPart) }));
            }

            stream.Position = 0;
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Open(stream, null, false);
            IWorksheet sheet = book.Worksheets[0];
            Assert.Equal("Data", sheet.Name);
            Assert.Equal(2.0, sheet.Cells["A1"].Value);
            Assert.Equal("A1*21", sheet.Cells["B1"].Formula);
            Assert.Equal(42.0, sheet.Cells["B1"].Value);
        }

        // The saved package passes the Open XML schema check (the theme's style lists were empty), so office programs
        // open it without a repair.
        [Fact]
        public void XlsxPassesTheSchemaCheck()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            book.Worksheets[0].Cells["A1"].Value = 1.0;
            var stream = new MemoryStream();
            Assert.True(book.SaveAs(stream, GrapeCity.Spreadsheet.IO.FileFormat.OpenXMLWorkbook));
            stream.Position = 0;
            using (var document = SpreadsheetDocument.Open(stream, false))
                Assert.Empty(new DocumentFormat.OpenXml.Validation.OpenXmlValidator().Validate(document).Select(e => e.Path.XPath + " " + e.Description));
        }

        // Through the one-based API, the ranges Find, Resize and End give back and the pinned rows report one-based
        // positions, as the cells they came from do.
        [Fact]
        public void OneBasedApiReturnsOneBasedPositions()
        {
            IWorkbook book = WorkbookSet.CreateBase1Object(Factory.CreateWorkbookSet().Workbooks.Add());
            IWorksheet sheet = book.Worksheets[1];
            sheet.Cells["B3"].Value = "x";
            IRange found = sheet.Cells.Find("x");
            Assert.Equal(new[] { 3, 2 }, new[] { found.Row, found.Column });
            Assert.Equal(3, sheet.Cells[3, 2].Resize(2, 2).Row);
            Assert.Equal(3, sheet.Cells[1, 2].End(Direction.Down, false).Row);
            sheet.TogglePinnedRows(2);
            Assert.Equal(new[] { 2 }, sheet.GetPinnedRows());
        }

        // After ApplyBorder on a range's borders, a line style set through the same borders object reaches the cells.
        [Fact]
        public void LineStyleAfterApplyBorderReachesTheCells()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            IBorders borders = sheet.Cells["B2"].Borders;
            borders.ApplyBorder(new Border(new BorderLine(BorderLineStyle.Thin, Color.FromArgb(unchecked((int)0xFF000000)))));
            borders.LineStyle = BorderLineStyle.Medium;
            Assert.Equal(BorderLineStyle.Medium, sheet.Cells["B2"].Borders[BordersIndex.Bottom].LineStyle);
        }

        // The automatic code as pattern colour index sets the pattern's colour and keeps the pattern.
        [Fact]
        public void AutomaticPatternColorIndexKeepsThePattern()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IInterior interior = book.Worksheets[0].Cells["A1"].Interior;
            interior.Pattern = PatternType.LightGray;
            interior.PatternColorIndex = -4105;
            Assert.Equal(PatternType.LightGray, book.Worksheets[0].Cells["A1"].Interior.Pattern);
        }

        // Deleting the entire columns of a range of several areas removes every area's column, the rightmost first,
        // whatever order the areas' rows give.
        [Fact]
        public void DeletingEntireColumnsOfSeveralAreasRemovesEachColumn()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            for (int i = 0; i < 5; i++)
                sheet.Cells[0, i].Value = i + 1.0;
            sheet.Cells["D1,B2"].Delete(DeleteShiftDirection.EntireColumn);
            Assert.Equal(new object[] { 1.0, 3.0, 5.0 }, new[] { sheet.Cells["A1"].Value, sheet.Cells["B1"].Value, sheet.Cells["C1"].Value });
        }

        // A search range right of or below all the data finds nothing, and ends.
        [Fact]
        public void FindInARangeOutsideTheDataEnds()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1"].Value = "x";
            var run = System.Threading.Tasks.Task.Run(() => new[] { sheet.Cells["C1:D5"].Find("x"), sheet.Cells["A3:B5"].Find("x") });
            Assert.True(run.Wait(10000));
            Assert.Equal(new IRange[] { null, null }, run.Result);
        }

        // CORREL pairs the cells of two-column ranges row by row, also when the first column is empty.
        [Fact]
        public void CorrelOfRangesWithAnEmptyFirstColumn()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["B1"].Value = 1.0;
            sheet.Cells["B2"].Value = 2.0;
            sheet.Cells["B3"].Value = 4.0;
            sheet.Cells["D1"].Value = 9.0;
            sheet.Cells["E1"].Value = 1.0;
            sheet.Cells["D2"].Value = 5.0;
            sheet.Cells["E2"].Value = 2.0;
            sheet.Cells["D3"].Value = 7.0;
            sheet.Cells["E3"].Value = 4.0;
            sheet.Cells["G1"].Formula = "=CORREL(A1:B3,D1:E3)";
            Assert.Equal(1.0, (double)sheet.Cells["G1"].Value, 12);
        }

        // CORREL of a range holding one repeated fraction has no deviation: #DIV/0!.
        [Fact]
        public void CorrelOfARepeatedFractionIsDivideByZero()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            for (int r = 1; r <= 3; r++)
            {
                sheet.Cells["A" + r].Value = 0.7;
                sheet.Cells["B" + r].Value = (double)r;
            }
            sheet.Cells["C1"].Formula = "=CORREL(A1:A3,B1:B3)";
            Assert.Equal("#DIV/0!", sheet.Cells["C1"].Text);
        }

        // An argument's error is SKEW.P's result, even when a later argument would clear it.
        [Fact]
        public void SkewPKeepsAnArgumentsError()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["C1"].Formula = "=SKEW.P(NA(),IFERROR(1/0,1),2,4)";
            Assert.Equal("#N/A", sheet.Cells["C1"].Text);
        }

        // FILTER with no true entry in its mask and no if-empty argument is #CALC!.
        [Fact]
        public void FilterWithNothingKeptIsCalc()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1"].Value = 1.0;
            sheet.Cells["A2"].Value = 2.0;
            sheet.Cells["C1"].Formula = "=FILTER(A1:A2,A1:A2>5)";
            Assert.Equal("#CALC!", sheet.Cells["C1"].Text);
        }

        // GEOMEAN of values whose product is beyond a double still gives their mean, and a mean of
        // ordinary values is exact.
        [Fact]
        public void GeoMeanOfLargeValues()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1"].Formula = "=GEOMEAN(1E+200,1E+200,1E+200)";
            sheet.Cells["A2"].Formula = "=GEOMEAN(1.5,6)";
            Assert.Equal(1.0, (double)sheet.Cells["A1"].Value / 1E+200, 12);
            Assert.Equal(3.0, sheet.Cells["A2"].Value);
        }

        // SUMPRODUCT pairs a range whose first column holds no data at all cell by cell with the first range.
        [Fact]
        public void SumProductWithALeadingEmptyColumn()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1"].Value = 2.0;
            sheet.Cells["B1"].Value = 3.0;
            sheet.Cells["D1"].Value = 5.0;
            sheet.Cells["F1"].Formula = "=SUMPRODUCT(A1:B1,C1:D1)";
            Assert.Equal(15.0, sheet.Cells["F1"].Value);
        }

        // IRR's Newton steps find the rate of a loan paid back in two instalments.
        [Fact]
        public void IrrOfTwoInstalments()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1"].Value = -100.0;
            sheet.Cells["A2"].Value = 60.0;
            sheet.Cells["A3"].Value = 60.0;
            sheet.Cells["B1"].Formula = "=IRR(A1:A3)";
            Assert.Equal(0.130662386291807, (double)sheet.Cells["B1"].Value, 14);
        }

        // PERCENTRANK of a value that occurs twice is the count below it over one less than the count of values.
        [Fact]
        public void PercentRankOfATiedValue()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            double[] values = { 1, 2, 2, 3 };
            for (int i = 0; i < values.Length; i++)
                sheet.Cells["A" + (i + 1)].Value = values[i];
            sheet.Cells["B1"].Formula = "=PERCENTRANK(A1:A4,2)";
            Assert.Equal(0.333, sheet.Cells["B1"].Value);
        }

        // RANK's order TRUE is ascending, and RANK.AVG gives tied values the mean of the ranks they span.
        [Fact]
        public void RankReadsALogicalOrderAndAveragesTies()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            double[] values = { 5, 3, 3, 3, 1 };
            for (int i = 0; i < values.Length; i++)
                sheet.Cells["A" + (i + 1)].Value = values[i];
            sheet.Cells["B1"].Formula = "=RANK(1,A1:A5,TRUE)";
            sheet.Cells["B2"].Formula = "=RANK(1,A1:A5,FALSE)";
            sheet.Cells["B3"].Formula = "=RANK.AVG(3,A1:A5)";
            Assert.Equal(new object[] { 1.0, 5.0, 3.0 }, new[] { sheet.Cells["B1"].Value, sheet.Cells["B2"].Value, sheet.Cells["B3"].Value });
        }

        // A full calculation that finds nothing left to recalculate still ends its tracking, so a
        // later change raises CellValueChanged for the formula it recalculates.
        [Fact]
        public void FullCalculationWithNothingToDoKeepsReportingChanges()
        {
            IWorkbookSet set = Factory.CreateWorkbookSet();
            IWorkbook book = set.Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 1.0;
            sheet.Cells["B1"].Formula = "=A1+1";
            int changes = 0;
            set.CellValueChanged += (sender, e) => changes++;
            ((Worksheet)sheet)._workbookSet.CalculationEngine.Calculate(book, true);
            sheet.Cells["A1"].Value = 2.0;
            Assert.Equal(1, changes);
        }

        // A category axis keeps the file's multi-level label setting when an extension list follows it.
        [Fact]
        public void CategoryAxisKeepsMultiLevelLabelBeforeExtensionList()
        {
            const string xml = "<c:catAx xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\"><c:axId val=\"1\"/><c:auto val=\"1\"/>"
                + "<c:noMultiLvlLbl val=\"0\"/><c:extLst/></c:catAx>";
            var reader = System.Xml.XmlReader.Create(new StringReader(xml));
            reader.MoveToContent();
            var axis = new GrapeCity.Spreadsheet.Charts.CategoryAxis();
            axis.Import(reader, null, new GrapeCity.Spreadsheet.IO.OpenXml.ImportContext { _AppVersion = 16 });
            Assert.True(axis.MultiLevelLabel);
        }

        // A block taller than wide, names over the columns and categories down the side, is plotted with a series per
        // column, and the caller is told Columns.
        [Fact]
        public void ChartDetectionReportsSeriesInColumns()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            var sheet = (Worksheet)book.Worksheets[0];
            sheet.Cells["B1"].Value = "North";
            sheet.Cells["C1"].Value = "South";
            for (int i = 2; i <= 5; i++)
            {
                sheet.Cells["A" + i].Value = "Q" + (i - 1);
                sheet.Cells["B" + i].Value = i * 10.0;
                sheet.Cells["C" + i].Value = i * 20.0;
            }

            GrapeCity.Spreadsheet.Charts.RowCol? plotBy = null;
            Assert.True(GrapeCity.Spreadsheet.Charts.ChartHelper.DetectChartRanges(sheet, 0, 0, 4, 2, GrapeCity.Spreadsheet.Charts.ChartType.ColumnClustered,
                ref plotBy, out Reference names, out Reference categories, out Reference data));
            Assert.Equal(GrapeCity.Spreadsheet.Charts.RowCol.Columns, plotBy);
            Assert.Equal(new Reference(0, 1, 0, 2), names);
            Assert.Equal(new Reference(1, 0, 4, 0), categories);
            Assert.Equal(new Reference(1, 1, 4, 2), data);
        }

        // Literal series values give an array constant with a decimal point whatever the current culture.
        [Fact]
        public void LiteralSeriesValuesFormulaIgnoresTheCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var source = new GrapeCity.Spreadsheet.Charts.Data.NumberDataSource();
                source.SetSeriesValues(new[] { 1.5, 2.0 });
                Assert.Equal("{1.5,2}", source.GetFormula(true));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        // Cache levels read from a chart keep each point at its own index: a gap stays a gap when saved, a
        // numeric level keeps its point count, and an empty level leaves the levels after it in place.
        [Fact]
        public void ChartCacheLevelsKeepGapsAndEmptyLevels()
        {
            const string cx = " xmlns:cx=\"http://schemas.microsoft.com/office/drawing/2014/chartex\"";
            System.Func<string, System.Xml.XmlReader> read = xml =>
            {
                var reader = System.Xml.XmlReader.Create(new StringReader(xml));
                reader.MoveToContent();
                return reader;
            };
            System.Func<System.Action<System.Xml.XmlWriter>, string> write = export =>
            {
                var text = new System.Text.StringBuilder();
                using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("cx", "data", "http://schemas.microsoft.com/office/drawing/2014/chartex");
                    export(writer);
                    writer.WriteEndElement();
                }
                return text.ToString();
            };

            var strings = new GrapeCity.Spreadsheet.Charts.Data.StringLevel();
            strings.Import(read("<cx:lvl" + cx + " ptCount=\"3\" name=\"n\"><cx:pt idx=\"0\">a</cx:pt><cx:pt idx=\"2\">c</cx:pt></cx:lvl>"));
            Assert.Equal("c", strings[2].Text);
            Assert.Contains("<cx:lvl ptCount=\"3\" name=\"n\"><cx:pt idx=\"0\">a</cx:pt><cx:pt idx=\"2\">c</cx:pt></cx:lvl>",
                write(w => strings.Export(w, null, null, "cx")));

            var numbers = new GrapeCity.Spreadsheet.Charts.Data.NumericLevel();
            numbers.Import(read("<cx:lvl" + cx + " ptCount=\"6\" formatCode=\"General\"><cx:pt idx=\"0\">1</cx:pt><cx:pt idx=\"5\">2</cx:pt></cx:lvl>"));
            Assert.Contains("<cx:lvl ptCount=\"6\"", write(w => numbers.Export(w, null, null, "cx")));

            var cache = new GrapeCity.Spreadsheet.Charts.Data.MultiLevelStringCache();
            cache.Import(read("<c:multiLvlStrCache xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\"><c:ptCount val=\"1\"/><c:lvl/>"
                + "<c:lvl><c:pt idx=\"0\"><c:v>b</c:v></c:pt></c:lvl></c:multiLvlStrCache>"), null, new GrapeCity.Spreadsheet.IO.OpenXml.ImportContext());
            Assert.Equal(2, cache.LevelCount);
            Assert.Equal("b", cache.GetValue(1, 0)?.Text);
        }

        // A hidden label of one point in an extended chart is saved with its point index, which the reader needs.
        [Fact]
        public void HiddenExtendedChartLabelIsSavedWithItsIndex()
        {
            var label = new GrapeCity.Spreadsheet.Charts.DataLabelEx(2) { Deleted = true };
            var text = new System.Text.StringBuilder();
            int imageId = 0;
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                label.Export(writer, null, null, null, null, ref imageId, null);
            Assert.Equal("<dataLabelHidden idx=\"2\" />", text.ToString());
        }

        // A chart layout set on the whole plot area is saved without the inner target, and reads back with its position
        // under a culture whose decimal separator is a comma.
        [Fact]
        public void ChartManualLayoutRoundTripsUnderCommaCulture()
        {
            var layout = GrapeCity.Spreadsheet.Charts.ManualLayout.CreateFromRect(new GrapeCity.Drawing.Rectangle(100, 50, 300, 250),
                new GrapeCity.Drawing.Rectangle(0, 0, 400, 400), GrapeCity.Spreadsheet.Charts.LayoutMode.Factor, GrapeCity.Spreadsheet.Charts.LayoutTarget.All);
            var xml = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(xml))
            {
                writer.WriteStartElement("c", "chart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                layout.Export(writer, null, null, null);
                writer.WriteEndElement();
            }

            var culture = System.Globalization.CultureInfo.CurrentCulture;
            var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            System.Globalization.CultureInfo.CurrentCulture = comma;
            try
            {
                var reader = System.Xml.XmlReader.Create(new StringReader(xml.ToString()));
                reader.ReadToFollowing("manualLayout", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                var back = new GrapeCity.Spreadsheet.Charts.ManualLayout();
                back.Import(reader);
                Assert.NotEqual(GrapeCity.Spreadsheet.Charts.LayoutTarget.Inner, back.LayoutTarget);
                Assert.Equal(new[] { 0.25, 0.125, 0.5 }, new[] { back._x, back._y, back._w });
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        // A surface chart switched from the top view to the 3D surface and back reports the type it was given.
        [Fact]
        public void SurfaceChartSwitchesBetweenTopViewAnd3D()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            ((Workbook)book).CompatibleFeatures.IsModernControl = true;
            var sheet = (Worksheet)book.Worksheets[0];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 3; c++)
                    sheet.Cells[r, c].Value = 10.0 * r + c;
            var frame = (GrapeCity.Spreadsheet.Drawing.GraphicFrame)sheet.Drawing.AddChart(GrapeCity.Spreadsheet.Charts.ChartType.SurfaceTopView,
                0, 0, 300, 200, true, new WorksheetReference(sheet, new Reference(0, 0, 3, 2)));
            var chart = (GrapeCity.Spreadsheet.Charts.IChart)frame.GraphicObject;

            chart.ChartType = GrapeCity.Spreadsheet.Charts.ChartType.Surface;
            Assert.Equal(GrapeCity.Spreadsheet.Charts.ChartType.Surface, chart.ChartType);
            chart.ChartType = GrapeCity.Spreadsheet.Charts.ChartType.SurfaceTopView;
            Assert.Equal(GrapeCity.Spreadsheet.Charts.ChartType.SurfaceTopView, chart.ChartType);
        }

        // A scatter chart in the Smooth style adds smoothed series, as its chart type says.
        [Fact]
        public void SmoothScatterChartAddsSmoothSeries()
        {
            var chart = new GrapeCity.Spreadsheet.Charts.ScatterChart(GrapeCity.Spreadsheet.Charts.ScatterStyle.Smooth);
            Assert.True(((GrapeCity.Spreadsheet.Charts.ScatterSeries)chart.AddSeries()).Smooth);
        }

        // An extended chart title keeps its position and alignment through a save.
        [Fact]
        public void ExtendedChartTitleWritesPositionAndAlignment()
        {
            var reader = System.Xml.XmlReader.Create(new StringReader("<title pos=\"b\" align=\"min\" overlay=\"0\"/>"));
            reader.MoveToContent();
            var title = new GrapeCity.Spreadsheet.Charts.ChartTitleEx();
            title.Import(reader, null, new GrapeCity.Spreadsheet.IO.OpenXml.ImportContext());
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                int rImageId = 0;
                writer.WriteStartElement("cx", "chart", "http://schemas.microsoft.com/office/drawing/2014/chartex");
                title.Export(writer, null, null, null, ref rImageId, "cx");
                writer.WriteEndElement();
            }
            Assert.Contains("pos=\"b\"", text.ToString());
            Assert.Contains("align=\"min\"", text.ToString());
        }

        // Setting the display unit to None stops the axis from scaling its values.
        [Fact]
        public void ValueAxisDisplayUnitNoneStopsScaling()
        {
            var axis = new GrapeCity.Spreadsheet.Charts.ValueAxis();
            axis._dispUnits = new GrapeCity.Spreadsheet.Charts.DisplayUnits { _builtInUnit = GrapeCity.Spreadsheet.Charts.DisplayUnit.Thousands };
            axis.SetDisplayUnit(null, GrapeCity.Spreadsheet.Charts.DisplayUnit.None);
            Assert.Equal(GrapeCity.Spreadsheet.Charts.DisplayUnit.None, axis.GetDisplayUnit());
            Assert.Equal(1.0, axis.GetDisplayUnitCustom());
        }

        // A filter command is undone in a workbook set with no UI attached: the filter it added goes away.
        [Fact]
        public void FilterCommandCanBeUndoneWithoutUI()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1:A3"].Value = new object[,] { { "Name" }, { "a" }, { "b" } };
            var command = new GrapeCity.Spreadsheet.Commands.FilterCommand(null, 0, GrapeCity.Spreadsheet.Commands.AutoFilterActions.FilterByCell, new[] { "a" },
                AutoFilterOperator.FilterValues, null, sheet, new Reference(0, 0, 2, 0));
            Assert.True(command.Execute().Success);
            Assert.True(command.Undo(false).Success);
            Assert.Null(((Worksheet)sheet).AutoFilter);
        }

        // The ribbon's Convert to Comments command turns a sheet's notes into threaded comments.
        [Fact]
        public void ConvertToCommentsCommandConvertsNotes()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["B2"].AddComment("note");
            Assert.True(GrapeCity.Spreadsheet.Commands.NoteActionsCommand.ConvertToComments(book).Execute().Success);
            Assert.NotNull(sheet.Cells["B2"].CommentThreaded);
        }

        // Remove Hyperlinks can be undone.
        [Fact]
        public void RemoveHyperlinksCanBeUndone()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Hyperlinks.Add(1, 1, "http://example.com/", null, null, "link");
            var command = GrapeCity.Spreadsheet.Commands.RangeActionsCommand.RemoveHyperlinks((Worksheet)sheet, new[] { new Reference(1, 1, 1, 1) });
            Assert.True(command.Execute().Success);
            Assert.True(command.Undo().Success);
        }

        // A custom filter whose criteria are written with closing tags keeps its second criterion on import.
        [Fact]
        public void CustomFilterImportReadsSecondCriterionWithClosingTags()
        {
            const string xml = "<customFilters and=\"1\">"
                + "<customFilter operator=\"notEqual\" val=\"a*\"></customFilter><customFilter operator=\"equal\" val=\"*z\"></customFilter></customFilters>";
            var reader = System.Xml.XmlReader.Create(new StringReader(xml));
            reader.MoveToContent();
            var filter = new CustomFilter();
            filter.ImportExcel(reader, new GrapeCity.Spreadsheet.IO.OpenXml.ImportContext());
            Assert.Equal(CustomFilterOperator.DoesNotEquals, filter.Criteria1.Operator);
            Assert.Equal(CustomFilterOperator.Equals, filter.Criteria2.Operator);
        }

        // A block arc's radius adjustment reads as a fraction of the size, not as an angle.
        [Fact]
        public void BlockArcRadiusAdjustmentReadsAsFraction()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            var arc = sheet.Shapes.AddShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType.BlockArc, 10, 10, 100, 100);
            Assert.Equal(0.25, arc.Adjustments[2], 6);
        }

        // A shape with a hidden fill writes its preset geometry and the hidden-fill extension as well-formed elements.
        [Fact]
        public void ShapeWritesPresetGeometryAndHiddenFill()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            var shape = (GrapeCity.Spreadsheet.Drawing.Shape)book.Worksheets[0].Shapes.AddShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType.Rectangle, 10, 10, 100, 50);
            shape.Fill.Visible = false;
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("xdr", "sp", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
                writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
                int imageId = 0;
                shape.ShapeProperties.Export(writer, null, new GrapeCity.Spreadsheet.IO.OpenXml.ExportContext(), ref imageId, shape, true);
                writer.WriteEndElement();
            }
            Assert.Contains("<a:prstGeom prst=\"rect\">", text.ToString());
            Assert.Contains("<a:ext uri=", text.ToString());
        }

        // An item inserted at the selected position of a list box leaves the selection, and its linked cell, on the chosen item.
        [Fact]
        public void ListBoxInsertAtSelectionKeepsSelectedItem()
        {
            var sheet = (Worksheet)Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            var box = (GrapeCity.Spreadsheet.FormControls.ListBox)((GrapeCity.Spreadsheet.FormControls.IListBoxes)sheet.Drawing).Add(10, 10, 100, 80);
            GrapeCity.Spreadsheet.FormControls.IListControl list = box;
            list.LinkedCell = "$C$1";
            list.AddItem("a", -1);
            list.AddItem("b", -1);
            list.AddItem("c", -1);
            box.SelectItem(1, GrapeCity.Spreadsheet.Drawing.SelectionMode.None);
            list.AddItem("x", 1);
            Assert.Equal(3.0, System.Convert.ToDouble(((IWorksheet)sheet).Cells["C1"].Value));
        }

        // A custom list taken from a one-column range holds the column's values.
        [Fact]
        public void CustomListFromColumnRangeReadsTheColumn()
        {
            var set = (WorkbookSet)Factory.CreateWorkbookSet();
            IWorksheet sheet = set.Workbooks.Add().Worksheets[0];
            sheet.Cells["A1"].Value = "North";
            sheet.Cells["A2"].Value = "South";
            sheet.Cells["A3"].Value = "East";
            Assert.True(set.AddCustomList(sheet.Cells["A1:A3"]));
            Assert.Equal(new[] { "North", "South", "East" }, set.GetCustomListContents(set.CustomListCount - 1));
        }

        // A polynomial trendline over a series whose first value is empty keeps each later value at its own x.
        [Fact]
        public void PolynomialTrendlineKeepsTheXOfValuesAfterAnEmptyOne()
        {
            var values = new GrapeCity.Spreadsheet.Charts.Data.DoubleArrayAsNumberValues(new[] { double.NaN, 4.0, 9.0, 16.0 });
            double[] coefficients = GrapeCity.Spreadsheet.Helpers.StatisticHelper.PolynomialRegression(values, null, double.NaN, 2);
            Assert.Equal(new[] { 1.0, 0.0, 0.0 }, coefficients.Select(c => System.Math.Round(c, 6)).ToArray());
        }

        // An exponential trendline over a series holding a zero leaves that point out instead of turning both coefficients into NaN.
        [Fact]
        public void ExponentialTrendlineSkipsAZeroValue()
        {
            var values = new GrapeCity.Spreadsheet.Charts.Data.DoubleArrayAsNumberValues(new[] { 0.0, 2.0, 4.0, 8.0 });
            GrapeCity.Spreadsheet.Helpers.StatisticHelper.ExponentialRegression(values, null, double.NaN, out double a, out double b);
            Assert.Equal(0.5, a, 6);
            Assert.Equal(System.Math.Log(2.0), b, 6);
        }

        // IndexBitmap.ToArray (the auto filter's list of hidden rows) over a bitmap container
        // lists exactly the set indexes of the range when the range starts inside a word.
        [Fact]
        public void IndexBitmapToArrayOfABitmapContainerFromAnInnerStart()
        {
            var bitmap = new IndexBitmap();
            for (int i = 0; i < 10000; i += 2)
                bitmap.Set(i); // 5000 indexes: stored as a bitmap
            Assert.Equal(new[] { 100, 102 }, bitmap.ToArray(100, 4));
            Assert.Equal(Enumerable.Range(50, 100).Select(i => 2 * i), bitmap.ToArray(100, 200));
        }

        // Copying rows 0..4 into another sheet's page breaks replaces the breaks of rows 0..4
        // only; the break on row 5, just after the target rows, stays.
        [Fact]
        public void CopyingPageBreaksKeepsTheBreakAfterTheTargetRows()
        {
            var source = new PageBreaks();
            var target = new PageBreaks();
            target.SetBreak(5, PageBreak.Manual);
            source.Copy(0, target, 0, 5);
            Assert.Equal(PageBreak.Manual, target.GetBreak(5));
        }

        // A pivot table's custom-list sort finds a value in the list whatever its letter case:
        // "low" sorts before "High" by the list Low, Medium, High.
        [Fact]
        public void CustomListSortIgnoresLetterCase()
        {
            var set = (WorkbookSet)Factory.CreateWorkbookSet();
            set.AddCustomList(new[] { "Low", "Medium", "High" });
            System.Collections.Generic.IComparer<string> comparer = new GrapeCity.Spreadsheet.PivotTables.CustomListComparer(set);
            Assert.True(comparer.Compare("low", "High") < 0);
        }

        // A pivot cache record written as <r></r> (no values) does not break the record after it.
        [Fact]
        public void PivotRecordAfterEmptyRecordImports()
        {
            var reader = System.Xml.XmlReader.Create(new StringReader("<x><r></r><r><n v=\"1\"/><n v=\"2\"/></r></x>"));
            reader.MoveToContent();
            reader.Read();
            int width = 1;
            new GrapeCity.Spreadsheet.PivotTables.PivotCacheRecord().Import(reader, ref width);
            reader.Read();
            var record = new GrapeCity.Spreadsheet.PivotTables.PivotCacheRecord();
            record.Import(reader, ref width);
            Assert.Equal(2.0, record[1].Number);
        }

        // Moving a column field inside the column area keeps the other column fields.
        [Fact]
        public void PivotColumnFieldMovesWithinColumnArea()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:D1"].Value = new object[,] { { "a", "b", "c", "d" } };
            sheet.Cells["A2:D2"].Value = new object[,] { { 1.0, 2.0, 3.0, 4.0 } };
            var table = (GrapeCity.Spreadsheet.PivotTables.PivotTable)book.PivotCaches.Create(sheet.Cells["A1:D2"]).CreatePivotTable(sheet.Cells["F1"]);
            table.AddColumnField(3);
            table.AddColumnField(2);
            table.AddColumnField(1);
            table.AddColumnField(1, 0);
            Assert.Equal(new[] { 1, 3, 2 }, Enumerable.Range(0, table.ColumnFieldCount).Select(i => table.GetColumnField(i).FieldIndex).ToArray());
        }

        // A pivot source text that is neither a table nor a range (an unknown name) is refused, not a crash.
        [Fact]
        public void PivotSourceOfUnknownNameIsRefused()
        {
            var book = (Workbook)Factory.CreateWorkbookSet().Workbooks.Add();
            Assert.False(GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.CanCreatePivotCacheSource(book, "NoSuchName", out _));
        }

        // Removing a range that holds whole leaves of the tree also frees their entries.
        [Fact]
        public void RTreeRemoveOverlapFreesWholeLeaves()
        {
            var tree = new RTree<string>();
            for (int i = 0; i < 6; i++)
            {
                tree.Insert(0, i, 0, i, "a" + i);
                tree.Insert(0, 1000 + i, 0, 1000 + i, "b" + i);
            }
            Assert.Equal(6, tree.RemoveOverlap(0, 0, 5, 0));
            Assert.Equal(6, tree.Count);
        }

        // Three one-cell locations with two sources are refused; one row of locations still takes one source each.
        [Fact]
        public void SparklinesNeedOneSourcePerLocation()
        {
            var sheet = (Worksheet)Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            var cells = new SparklineGroupsImpl(sheet, new Reference(0, 5, 0, 5), new Reference(1, 5, 1, 5), new Reference(2, 5, 2, 5));
            Assert.Null(cells.Add(SparkType.Line, "A1:C1,A2:C2"));
            Assert.NotNull(new SparklineGroupsImpl(sheet, new Reference(4, 5, 4, 7)).Add(SparkType.Line, "A1:A3,B1:B3,C1:C3"));
        }

        // Deleting a custom table style gives the tables of every sheet that used it the default table style.
        [Fact]
        public void DeletingACustomTableStyleResetsTablesOnEverySheet()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            book.Worksheets.Add();
            ITableStyle custom = book.TableStyles.Add("Custom1");
            ITable first = book.Worksheets[0].Tables.Add("A1:B3", YesNoGuess.Yes, "Custom1", null);
            ITable second = book.Worksheets[1].Tables.Add("A1:B3", YesNoGuess.Yes, "Custom1", null);
            custom.Delete();
            Assert.Equal(book.DefaultTableStyle.Name, first.TableStyle.Name);
            Assert.Equal(book.DefaultTableStyle.Name, second.TableStyle.Name);
        }

        // Auto fill from one cell of a merged area fills below the whole merged area.
        [Fact]
        public void AutoFillRangeFromAMergedCellStartsBelowTheMerge()
        {
            IWorksheet sheet = Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Cells["A1:A5"].Value = new object[,] { { 1.0 }, { 2.0 }, { 3.0 }, { 4.0 }, { 5.0 } };
            sheet.Cells["B1"].Value = "x";
            sheet.Cells["B1:B2"].Merge(false, true, false);
            Assert.Equal(new Reference(2, 1, 4, 1), ((Worksheet)sheet).DetectAutoFillRange(new Reference(0, 1, 0, 1)));
        }

        // A copy onto another sheet that runs past its last row fails, and later value changes still raise the event.
        [Fact]
        public void FailedCopyKeepsCellValueChangedEvents()
        {
            IWorkbookSet set = Factory.CreateWorkbookSet();
            IWorkbook book = set.Workbooks.Add();
            book.Worksheets.Add();
            var source = (Worksheet)book.Worksheets[0];
            var target = (Worksheet)book.Worksheets[1];
            source.Cells["B1"].Formula = "=A1*2";
            int raised = 0;
            set.CellValueChanged += (sender, e) => raised++;
            source.CopyInternal(0, 0, target.RowCount - 1, 0, 2, 1, ManipulationOptions.All, target);
            source.Cells["A1"].Value = 1.0;
            Assert.Equal(2.0, source.Cells["B1"].Value);
            Assert.Equal(1, raised);
        }

        // A frozen line thickness other than 1 with no line color is written as an empty options element and read back from it.
        [Fact]
        public void FrozenLineThicknessSurvivesOptionsRoundTrip()
        {
            var sheet = (Worksheet)Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.Options.FrozenLineThickness = 3;
            sheet.Options.FrozenLineColor = GrapeCity.Spreadsheet.Color.Empty;
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                sheet.Options.Export(writer, new GrapeCity.Spreadsheet.IO.OpenXml.ExportContext());
            var copy = (Worksheet)Factory.CreateWorkbookSet().Workbooks.Add().Worksheets[0];
            using (var reader = System.Xml.XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                copy.Options.Import(reader, null);
            }
            Assert.Equal(3, copy.Options.FrozenLineThickness);
        }

        // A set of worksheets, picked again by names or indexes through the untyped sheets interface, gives its worksheets.
        [Fact]
        public void SheetSetPicksWorksheetsByNamesAndIndexes()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            book.Worksheets.Add();
            ISheets all = ((ISheets)book.Worksheets)[0, 1];
            Assert.Same(book.Worksheets[1], all[new[] { book.Worksheets[1].Name }][0]);
            Assert.Same(book.Worksheets[1], all[new[] { 1 }][0]);
        }

        // Copying the start of a sparse block in a later block writes only the asked-for items, not the block's later entries.
        [Fact]
        public void SparseArrayCopiesOnlyTheAskedPartOfASparseBlock()
        {
            const int start = 1 << 20;
            var sparse = new SparseArray<string>(start + 1000) { [start + 1] = "a", [start + 100] = "b" };
            var copied = new string[10];
            sparse.CopyTo(copied, 0, 10, start);
            Assert.Equal("a", copied[1]);
        }
    }
}
