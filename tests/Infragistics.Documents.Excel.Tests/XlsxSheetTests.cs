using System;
using System.IO;
using System.IO.Compression;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.Sparklines;
using Xunit;

namespace Infragistics.Documents.Excel.Tests
{
    public class XlsxSheetTests
    {
        [Fact]
        public void SheetFeaturesSurviveXlsxSaveAndLoad()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("S");
            for (int i = 0; i < 3; i++)
                sheet.Rows[i].Cells[0].Value = i + 1.0;
            sheet.Rows[1].OutlineLevel = 1;
            sheet.Rows[1].Hidden = true;
            sheet.MergedCellsRegions.Add(4, 0, 5, 1);
            sheet.Hyperlinks.Add(new WorksheetHyperlink("B1", "http://example.com/", "ex"));
            sheet.SparklineGroups.Add(SparklineType.Column, "D1", "A1:A3");
            sheet.PrintOptions.PrintAreas.Add(sheet.GetRegion("A1:B6"));
            workbook.DocumentProperties.Title = "Report";

            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            using (ZipArchive package = new ZipArchive(new MemoryStream(stream.ToArray()), ZipArchiveMode.Read))
            using (StreamReader reader = new StreamReader(package.GetEntry("xl/worksheets/sheet1.xml").Open()))
            {
                // The summary row below the hidden group carries the collapse indicator.
                Assert.Contains("<row r=\"3\" collapsed=\"1\">", reader.ReadToEnd());
            }
            stream.Position = 0;
            Workbook loadedWorkbook = Workbook.Load(stream);
            Worksheet loaded = loadedWorkbook.Worksheets["S"];

            Assert.True(loaded.Rows[1].Hidden);
            Assert.Equal(1, loaded.Rows[1].OutlineLevel);
            Assert.Equal(1, loaded.MergedCellsRegions.Count);
            Assert.Equal("http://example.com/", Assert.Single(loaded.Hyperlinks).TargetAddress);
            Assert.Equal(SparklineType.Column, Assert.Single(loaded.SparklineGroups).Type);
            Assert.Equal("$A$1:$B$6", Assert.Single(loaded.PrintOptions.PrintAreas).ToString(CellReferenceMode.A1, false));
            Assert.Equal("Report", loadedWorkbook.DocumentProperties.Title);
        }

        [Fact]
        public void PackageWithoutItsWorkbookPartGivesTheLibrarysError()
        {
            MemoryStream saved = new MemoryStream();
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            workbook.Worksheets.Add("S");
            workbook.Save(saved);
            using (ZipArchive package = new ZipArchive(saved, ZipArchiveMode.Update, true))
                package.GetEntry("xl/workbook.xml").Delete();
            saved.Position = 0;

            Assert.Throws<ArgumentException>(() => Workbook.Load(saved));
        }

        [Fact]
        public void RunsOfALoadedTextAreWrittenBack()
        {
            // Another program makes "bold" of A1's shared string a bold run.
            MemoryStream saved = new MemoryStream();
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            workbook.Worksheets.Add("S").Rows[0].Cells[0].Value = "plain bold";
            workbook.Save(saved);
            using (ZipArchive package = new ZipArchive(saved, ZipArchiveMode.Update, true))
            {
                package.GetEntry("xl/sharedStrings.xml").Delete();
                using (StreamWriter writer = new StreamWriter(package.CreateEntry("xl/sharedStrings.xml").Open()))
                    writer.Write("<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><si><r><t xml:space=\"preserve\">plain </t></r>"
                        + "<r><rPr><b/><sz val=\"11\"/><rFont val=\"Calibri\"/></rPr><t>bold</t></r></si></sst>");
            }
            saved.Position = 0;

            MemoryStream again = new MemoryStream();
            Workbook.Load(saved).Save(again);
            using (ZipArchive package = new ZipArchive(new MemoryStream(again.ToArray()), ZipArchiveMode.Read))
            using (StreamReader reader = new StreamReader(package.GetEntry("xl/sharedStrings.xml").Open()))
                Assert.Contains("<rPr><rFont val=\"Calibri\" /><family val=\"2\" /><b /><sz val=\"11\" />", reader.ReadToEnd());
            again.Position = 0;
            Assert.Equal("plain bold", Assert.IsType<FormattedString>(Workbook.Load(again).Worksheets[0].Rows[0].Cells[0].Value).UnformattedString);
        }

        [Fact]
        public void StrictWorkbookRelatesItsPartsTheStrictWayAndLoadsBackStrict()
        {
            Workbook workbook = new Workbook(WorkbookFormat.StrictOpenXml);
            Worksheet sheet = workbook.Worksheets.Add("S");
            sheet.Rows[0].Cells[0].Value = 2.0;
            sheet.Rows[0].Cells[1].ApplyFormula("=A1*3");

            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            using (ZipArchive package = new ZipArchive(new MemoryStream(stream.ToArray()), ZipArchiveMode.Read))
            using (StreamReader reader = new StreamReader(package.GetEntry("xl/_rels/workbook.xml.rels").Open()))
                Assert.Contains("Type=\"http://purl.oclc.org/ooxml/officeDocument/relationships/worksheet\"", reader.ReadToEnd());
            stream.Position = 0;
            Workbook loaded = Workbook.Load(stream);

            Assert.Equal(WorkbookFormat.StrictOpenXml, loaded.CurrentFormat);
            Assert.Equal(6.0, loaded.Worksheets[0].Rows[0].Cells[1].Value);
        }

        [Fact]
        public void SplitPaneScrolledOnlyDownKeepsItsOffset()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("S");
            sheet.DisplayOptions.PanesAreFrozen = false;
            sheet.DisplayOptions.UnfrozenPaneSettings.TopPaneHeight = 1500;
            sheet.DisplayOptions.UnfrozenPaneSettings.FirstRowInBottomPane = 20;

            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            stream.Position = 0;

            Assert.Equal(20, Workbook.Load(stream).Worksheets[0].DisplayOptions.UnfrozenPaneSettings.FirstRowInBottomPane);
        }

        [Fact]
        public void ColorFilterWithoutItsFormatStillLoads()
        {
            // Another program writes a colour filter without its optional format.
            MemoryStream saved = new MemoryStream();
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            workbook.Worksheets.Add("S").Rows[0].Cells[0].Value = 1.0;
            workbook.Save(saved);
            using (ZipArchive package = new ZipArchive(saved, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry entry = package.GetEntry("xl/worksheets/sheet1.xml");
                string xml;
                using (StreamReader reader = new StreamReader(entry.Open()))
                    xml = reader.ReadToEnd();
                entry.Delete();
                using (StreamWriter writer = new StreamWriter(package.CreateEntry("xl/worksheets/sheet1.xml").Open()))
                    writer.Write(xml.Replace("</sheetData>", "</sheetData><autoFilter ref=\"A1:A3\"><filterColumn colId=\"0\"><colorFilter/></filterColumn></autoFilter>"));
            }
            saved.Position = 0;

            Assert.Equal("$A$1:$A$3", Workbook.Load(saved).Worksheets[0].FilterSettings.Region.ToString());
        }

        [Fact]
        public void ListRuleOverTwoAreasIsWrittenBack()
        {
            // Another program writes a list rule over two areas of an A1-mode workbook.
            MemoryStream saved = new MemoryStream();
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            workbook.Worksheets.Add("S").Rows[0].Cells[0].Value = 1.0;
            workbook.Save(saved);
            using (ZipArchive package = new ZipArchive(saved, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry entry = package.GetEntry("xl/worksheets/sheet1.xml");
                string xml;
                using (StreamReader reader = new StreamReader(entry.Open()))
                    xml = reader.ReadToEnd();
                entry.Delete();
                using (StreamWriter writer = new StreamWriter(package.CreateEntry("xl/worksheets/sheet1.xml").Open()))
                    writer.Write(xml.Replace("</sheetData>", "</sheetData><dataValidations count=\"1\"><dataValidation type=\"list\" sqref=\"A1 C1\"><formula1>\"a,b\"</formula1></dataValidation></dataValidations>"));
            }
            saved.Position = 0;

            MemoryStream again = new MemoryStream();
            Workbook.Load(saved).Save(again);
            using (ZipArchive package = new ZipArchive(new MemoryStream(again.ToArray()), ZipArchiveMode.Read))
            using (StreamReader reader = new StreamReader(package.GetEntry("xl/worksheets/sheet1.xml").Open()))
                Assert.Contains("<formula1>\"a,b\"</formula1>", reader.ReadToEnd());
        }

        [Fact]
        public void HyperlinkSourceFollowsItsCellAndRegion()
        {
            Worksheet sheet = new Workbook(WorkbookFormat.Excel2007).Worksheets.Add("S");
            WorksheetHyperlink link = new WorksheetHyperlink(sheet.GetCell("B1"), "http://example.com/");
            sheet.Hyperlinks.Add(link);

            // Giving the address it already has keeps the live cell.
            link.SourceAddress = link.SourceAddress;
            Assert.Equal("B1", link.SourceAddress);

            // Another single-cell region takes the source cell with it.
            link.SourceRegion = sheet.GetRegion("C2");
            Assert.Equal("C2", link.SourceAddress);
            Assert.Equal(2, link.SourceCell.ColumnIndex);
        }

        [Fact]
        public void IconFilterIsClosedInsideItsColumn()
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            Worksheet sheet = workbook.Worksheets.Add("S");
            sheet.FilterSettings.SetRegion("A1:A3");
            sheet.FilterSettings.ApplyIconFilter(0, Infragistics.Documents.Excel.ConditionalFormatting.FormatConditionIconSet.IconSet3Arrows, 1);

            MemoryStream stream = new MemoryStream();
            workbook.Save(stream);
            using (ZipArchive package = new ZipArchive(stream, ZipArchiveMode.Read))
            using (StreamReader reader = new StreamReader(package.GetEntry("xl/worksheets/sheet1.xml").Open()))
                Assert.Contains("<iconFilter iconSet=\"3Arrows\" iconId=\"1\" /></filterColumn></autoFilter>", reader.ReadToEnd());
        }
    }
}
