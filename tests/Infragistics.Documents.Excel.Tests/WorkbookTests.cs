using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Sorting;
using Xunit;

namespace Infragistics.Documents.Excel.Tests
{
    public class WorkbookTests
    {
        private static Workbook CreateWorkbook(WorkbookFormat format)
        {
            Workbook workbook = new Workbook(format);
            Worksheet sheet = workbook.Worksheets.Add("Data");
            sheet.Rows[0].Cells[0].Value = 3.0;
            sheet.Rows[1].Cells[0].Value = 5.0;
            sheet.Rows[2].Cells[0].Value = 10.0;
            sheet.Rows[0].Cells[1].Value = "Total";
            sheet.Rows[1].Cells[1].ApplyFormula("=A1*2+MEDIAN(A1:A3)");
            sheet.Rows[2].Cells[1].ApplyFormula("=B1&\" \"&FACT(A1)");
            return workbook;
        }

        private static Workbook SaveAndLoad(Workbook workbook)
        {
            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            stream.Position = 0;
            return Workbook.Load(stream);
        }

        [Theory]
        [InlineData(WorkbookFormat.Excel2007)]
        [InlineData(WorkbookFormat.Excel2007MacroEnabled)]
        [InlineData(WorkbookFormat.Excel97To2003)]
        public void SavedWorkbookLoadsBackWithValuesAndCalculatedFormulas(WorkbookFormat format)
        {
            Workbook loaded = SaveAndLoad(CreateWorkbook(format));

            Assert.Equal(format, loaded.CurrentFormat);
            Worksheet sheet = loaded.Worksheets["Data"];
            Assert.Equal(10.0, sheet.GetCell("A3").Value);
            Assert.Equal("Total", sheet.GetCell("B1").Value);
            Assert.Equal("=A1*2+MEDIAN(A1:A3)", sheet.GetCell("B2").Formula.ToString());
            Assert.Equal(11.0, sheet.GetCell("B2").Value);
            Assert.Equal("Total 6", sheet.GetCell("B3").Value);

            // The loaded formula is live: it follows a changed input.
            sheet.GetCell("A1").Value = 4.0;
            Assert.Equal(13.0, sheet.GetCell("B2").Value);
        }

        [Fact]
        public void CellFormatAndConditionalFormatsSurviveXlsxSaveAndLoad()
        {
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets["Data"];
            sheet.Rows[0].CellFormat.FormatString = "0.00";
            sheet.Rows[0].CellFormat.Fill = CellFill.CreateSolidFill(new WorkbookColorInfo(Color.Red));
            OperatorConditionalFormat greater = sheet.ConditionalFormats.AddOperatorCondition("A1:A3", FormatConditionOperator.Greater);
            greater.SetOperand1(4);
            greater.CellFormat.FormatString = "0.0%";
            // A solid bar is an x14 setting: the bar goes into the sheet's extLst too.
            sheet.ConditionalFormats.AddDataBarCondition("B1:B3").BarFillType = DataBarFillType.SolidFill;

            Worksheet loaded = SaveAndLoad(workbook).Worksheets["Data"];
            Assert.False(loaded.IsProtected);
            Assert.Equal("0.00", loaded.Rows[0].CellFormat.FormatString);
            Assert.Equal(Color.Red.ToArgb(), ((CellFillPattern)loaded.Rows[0].CellFormat.Fill).BackgroundColorInfo.Color.Value.ToArgb());
            Assert.Equal(2, loaded.ConditionalFormats.Count);
            DataBarConditionalFormat bar = Assert.IsType<DataBarConditionalFormat>(loaded.ConditionalFormats[0]);
            Assert.Equal(DataBarFillType.SolidFill, bar.BarFillType);
            Assert.Equal("B1:B3", bar.Regions[0].ToString(CellReferenceMode.A1, false, true, true));
            OperatorConditionalFormat read = Assert.IsType<OperatorConditionalFormat>(loaded.ConditionalFormats[1]);
            Assert.Equal(FormatConditionOperator.Greater, read.Operator);
            Assert.Equal("=4", read.Operand1.ToString());
            Assert.Equal("0.0%", read.CellFormat.FormatString);
        }

        [Fact]
        public void BadFileGivesTheLibrarysError()
        {
            MemoryStream stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("this is not a workbook"));
            Assert.Throws<ArgumentException>(() => Workbook.Load(stream));

            // A package signature over broken contents is refused the same way.
            byte[] brokenZip = { 0x50, 0x4B, 0x03, 0x04, 1, 2, 3, 4, 5, 6, 7, 8 };
            Assert.Throws<ArgumentException>(() => Workbook.Load(new MemoryStream(brokenZip)));

            // So is a package that holds no workbook.
            MemoryStream otherPackage = new MemoryStream();
            using (ZipArchive package = new ZipArchive(otherPackage, ZipArchiveMode.Create, true))
                package.CreateEntry("readme.txt");
            otherPackage.Position = 0;
            Assert.Throws<ArgumentException>(() => Workbook.Load(otherPackage));
        }

        [Theory]
        [InlineData(WorkbookFormat.Excel2007)]
        [InlineData(WorkbookFormat.Excel97To2003)]
        public void ProtectedWorkbookKeepsItsPasswordThroughSaveAndLoad(WorkbookFormat format)
        {
            Workbook workbook = CreateWorkbook(format);
            workbook.Protect("secret", allowEditStructure: false, allowEditWindows: true);

            Workbook loaded = SaveAndLoad(workbook);

            Assert.True(loaded.IsProtected);
            Assert.True(loaded.HasProtectionPassword);
            Assert.False(loaded.Protection.AllowEditStructure);
            Assert.True(loaded.Protection.AllowEditWindows);
            Assert.Throws<InvalidPasswordException>(() => loaded.Unprotect("wrong"));
            Assert.True(loaded.IsProtected);

            loaded.Unprotect("secret");
            Assert.False(loaded.IsProtected);
            Assert.True(loaded.Protection.AllowEditStructure);
        }

        [Fact]
        public void DocumentPropertiesSurviveSaveAndLoadOfXls()
        {
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel97To2003);
            workbook.DocumentProperties.Title = "Quarterly figures";
            workbook.DocumentProperties.Author = "  Ana Lima  ";
            workbook.DocumentProperties.Company = "Société Générale";

            DocumentProperties loaded = SaveAndLoad(workbook).DocumentProperties;

            Assert.Equal("Quarterly figures", loaded.Title);
            // The author is saved trimmed.
            Assert.Equal("Ana Lima", loaded.Author);
            Assert.Equal("Société Générale", loaded.Company);
            Assert.Null(loaded.Subject);
        }

        [Fact]
        public void XlsKeepsIterationDeltaAndDefaultColumnWidth()
        {
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel97To2003);
            workbook.MaxChangeInIteration = 0.05;
            workbook.Worksheets["Data"].SetDefaultColumnWidth(12, WorksheetColumnWidthUnit.CharacterPaddingExcluded);

            Workbook loaded = SaveAndLoad(workbook);

            Assert.Equal(0.05, loaded.MaxChangeInIteration);
            // The file keeps whole characters; the loaded width is laid out on whole 8 pixels, as Excel does.
            Assert.Equal(12, (int)loaded.Worksheets["Data"].GetDefaultColumnWidth(WorksheetColumnWidthUnit.CharacterPaddingExcluded));
        }

        [Fact]
        public void XlsSharedStringsSpanningContinueRecordsLoadBack()
        {
            // Enough text for the shared string table to go on in CONTINUE records, one long
            // string split among them.
            Workbook workbook = new Workbook(WorkbookFormat.Excel97To2003);
            Worksheet sheet = workbook.Worksheets.Add("Text");
            string longText = new string('x', 5000) + "é" + new string('y', 5000);
            sheet.GetCell("A1").Value = longText;
            for (int i = 1; i < 600; i++)
                sheet.Rows[i].Cells[0].Value = "Item " + (i % 300);

            Worksheet loaded = SaveAndLoad(workbook).Worksheets["Text"];

            Assert.Equal(longText, loaded.GetCell("A1").Value);
            Assert.Equal("Item 299", loaded.Rows[599].Cells[0].Value);
            Assert.Equal("Item 1", loaded.Rows[301].Cells[0].Value);
        }

        [Fact]
        public void ThemeColorsSurviveXlsxSaveAndLoad()
        {
            // The saved package carries the default theme; another program changes its first accent colour.
            MemoryStream saved = new MemoryStream();
            CreateWorkbook(WorkbookFormat.Excel2007).Save(saved);
            using (ZipArchive package = new ZipArchive(saved, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry themeEntry = package.GetEntry("xl/theme/theme1.xml");
                string theme;
                using (StreamReader reader = new StreamReader(themeEntry.Open()))
                    theme = reader.ReadToEnd();
                Assert.Contains("4F81BD", theme);
                themeEntry.Delete();
                using (StreamWriter writer = new StreamWriter(package.CreateEntry("xl/theme/theme1.xml").Open()))
                    writer.Write(theme.Replace("4F81BD", "123456"));
            }
            saved.Position = 0;

            Workbook loaded = Workbook.Load(saved);
            WorkbookColorInfo accent1 = new WorkbookColorInfo(WorkbookThemeColorType.Accent1);
            Assert.Equal(Color.FromArgb(0x12, 0x34, 0x56).ToArgb(), accent1.GetResolvedColor(loaded).ToArgb());

            // The loaded theme is written back with the workbook.
            Assert.Equal(Color.FromArgb(0x12, 0x34, 0x56).ToArgb(), accent1.GetResolvedColor(SaveAndLoad(loaded)).ToArgb());
        }

        [Fact]
        public void XlsWithOpenPasswordIsEncryptedAndLoadsBackOnlyWithIt()
        {
            // A workbook loaded with an open password keeps it, and is saved encrypted.
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel97To2003);
            for (int i = 3; i < 300; i++)
                workbook.Worksheets["Data"].Rows[i].Cells[2].Value = "Row " + i;
            MemoryStream plain = new MemoryStream();
            workbook.Save(plain);
            plain.Position = 0;
            MemoryStream encrypted = new MemoryStream();
            Workbook.Load(plain, new WorkbookLoadOptions("s3cret")).Save(encrypted);
            byte[] data = encrypted.ToArray();

            string text = System.Text.Encoding.Unicode.GetString(data) + System.Text.Encoding.Unicode.GetString(data, 1, data.Length - 1);
            Assert.DoesNotContain("Row 299", text);
            Assert.Throws<InvalidPasswordException>(() => Workbook.Load(new MemoryStream(data)));
            Assert.Throws<InvalidPasswordException>(() => Workbook.Load(new MemoryStream(data), new WorkbookLoadOptions("wrong")));

            Worksheet sheet = Workbook.Load(new MemoryStream(data), new WorkbookLoadOptions("s3cret")).Worksheets["Data"];
            Assert.Equal(11.0, sheet.GetCell("B2").Value);
            Assert.Equal("Row 299", sheet.GetCell("C300").Value);
        }

        [Fact]
        public void XlsKeepsArrayFormulas()
        {
            // Each cell of the array names its first cell; the ARRAY record holds the formula.
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel97To2003);
            Worksheet sheet = workbook.Worksheets["Data"];
            ArrayFormula.Parse("=MEDIAN(A1:A3*2)", CellReferenceMode.A1).ApplyTo(sheet.GetRegion("D1:D2"));

            Worksheet loaded = SaveAndLoad(workbook).Worksheets["Data"];

            Assert.Equal("=MEDIAN(A1:A3*2)", loaded.GetCell("D2").Formula.ToString());
            Assert.Equal(sheet.GetCell("D2").Formula.GetType(), loaded.GetCell("D2").Formula.GetType());
            Assert.Equal(11.0, loaded.GetCell("B2").Value);
        }

        [Fact]
        public void XlsKeepsWorksheetFilters()
        {
            // A condition goes in an AUTOFILTER record, an average filter in an AUTOFILTER12
            // record; the area is the sheet's _FilterDatabase name.
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel97To2003);
            Worksheet sheet = workbook.Worksheets["Data"];
            sheet.FilterSettings.SetRegion("A1:B3");
            sheet.FilterSettings.ApplyCustomFilter(0, new CustomFilterCondition(ExcelComparisonOperator.GreaterThan, 4.0));
            sheet.FilterSettings.ApplyAverageFilter(1, AverageFilterType.BelowAverage);

            WorksheetFilterSettings loaded = SaveAndLoad(workbook).Worksheets["Data"].FilterSettings;

            Assert.Equal("$A$1:$B$3", loaded.Region.ToString());
            CustomFilterCondition condition = Assert.IsType<CustomFilter>(loaded.GetFilter(0)).Condition1;
            Assert.Equal(ExcelComparisonOperator.GreaterThan, condition.ComparisonOperator);
            Assert.Equal(4.0, condition.Value);
            Assert.Equal(AverageFilterType.BelowAverage, Assert.IsType<AverageFilter>(loaded.GetFilter(1)).Type);
        }

        [Fact]
        public void PercentRankMarksOnlyTheTopPercentOfCells()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("Data");
            for (int i = 0; i < 10; i++)
                sheet.Rows[i].Cells[0].Value = i + 1.0;
            sheet.ConditionalFormats.AddRankCondition("A1:A10", FormatConditionTopBottom.Top, 10).IsPercent = true;

            Assert.True(sheet.GetCellConditionalFormat(9, 0).HasConditionFormatting);
            Assert.False(sheet.GetCellConditionalFormat(4, 0).HasConditionFormatting);
        }

        [Fact]
        public void BetweenWithoutSecondOperandMatchesNoCell()
        {
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets["Data"];
            sheet.ConditionalFormats.AddOperatorCondition("A1:A3", FormatConditionOperator.Between).SetOperand1(1);

            Assert.False(sheet.GetCellConditionalFormat(0, 0).HasConditionFormatting);
            Assert.False(sheet.GetCellConditionalFormat(1, 0).HasConditionFormatting);
        }

        [Fact]
        public void FilterInsideATrimmedAreaStaysWhenTheFormatShrinks()
        {
            // The area CW1:IX3 (columns 100 to 257) loses its last two columns in the .xls format;
            // the filter on column GS (200) still lies inside it.
            Workbook workbook = CreateWorkbook(WorkbookFormat.Excel2007);
            WorksheetFilterSettings settings = workbook.Worksheets["Data"].FilterSettings;
            settings.SetRegion("CW1:IX3");
            settings.ApplyCustomFilter(100, new CustomFilterCondition(ExcelComparisonOperator.GreaterThan, 4.0));

            workbook.SetCurrentFormat(WorkbookFormat.Excel97To2003);

            Assert.Equal("$CW$1:$IV$3", settings.Region.ToString());
            Assert.IsType<CustomFilter>(settings.GetFilter(100));
        }

        [Fact]
        public void DeletingColumnsUpToTheSortRegionKeepsLaterConditionsInPlace()
        {
            Worksheet sheet = new Workbook(WorkbookFormat.Excel2007).Worksheets.Add("S");
            sheet.SortSettings.SetRegion("C1:F5");
            sheet.SortSettings.SortConditions.Add(new RelativeIndex(2), new OrderedSortCondition(SortDirection.Descending));

            // Columns A to C go, C being the region's first column: E becomes B, relative index 1.
            sheet.Columns.Remove(0, 3);

            Assert.Equal(1, Assert.Single(sheet.SortSettings.SortConditions).Key.Index);
        }
    }
}
