using System;
using System.Data;
using System.Drawing;
using System.IO;
using GrapeCity.SharpCells;
using NPOI.SS.UserModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	using SCBorderLineStyle = GrapeCity.SharpCells.BorderLineStyle;
	using SCWorkbook = GrapeCity.SharpCells.Workbook;

	/// <summary>The SharpCells spreadsheet engine (116): workbooks written as .xls, read back.</summary>
	public class SharpCellsTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "sharpcells-" + Guid.NewGuid().ToString("N"));

		public SharpCellsTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>A new workbook starts from the engine's blank workbook, as the exports do.</summary>
		private SCWorkbook NewWorkbook()
		{
			string path = Path.Combine(folder, "Empty.xls");
			using (Stream template = typeof(SCWorkbook).Assembly.GetManifestResourceStream("Empty.xls"))
			using (Stream file = File.Create(path))
				template.CopyTo(file);
			return new SCWorkbook(path);
		}

		private string Save(SCWorkbook book, string name)
		{
			string path = Path.Combine(folder, name);
			book.SaveAs(path);
			return path;
		}

		/// <summary>Fills a template with the engine's template processor (the page report export drives it).</summary>
		private string FillTemplate(string templatePath, DataTable data)
		{
			Type processorType = typeof(SCWorkbook).Assembly.GetType("GrapeCity.SharpCells.Templates.TemplateProcessor", true);
			object processor = Activator.CreateInstance(processorType, true);
			string outputPath = Path.Combine(folder, "filled.xls");
			processorType.GetProperty("TemplateFilename").SetValue(processor, templatePath);
			processorType.GetProperty("OutputFilename").SetValue(processor, outputPath);
			object dataSources = processorType.GetProperty("DataSources").GetValue(processor);
			dataSources.GetType().GetMethod("Add", new[] { typeof(string), typeof(object) }).Invoke(dataSources, new object[] { data.TableName, data });
			try
			{
				processorType.GetMethod("Process").Invoke(processor, null);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				throw e.InnerException;
			}
			return outputPath;
		}

		private static DataTable Sales()
		{
			DataTable sales = new DataTable("Sales");
			sales.Columns.Add("Region", typeof(string));
			sales.Columns.Add("Amount", typeof(double));
			sales.Rows.Add("North", 1250.5);
			sales.Rows.Add("South", -3.0);
			sales.Rows.Add("East", 10.0);
			return sales;
		}

		private SCWorkbook MakeWorkbook()
		{
			SCWorkbook book = NewWorkbook();
			Worksheet sheet = book.Worksheets[1];
			sheet.Name = "Sales";
			sheet.Range["A1"].Value = "Region";
			sheet.Range["B1"].Value = "Amount";
			sheet.Range["A2"].Value = "North";
			sheet.Range["B2"].Value = 1250.5;
			sheet.Range["A3"].Value = "South";
			sheet.Range["B3"].Value = -3;
			sheet.Range["A4"].Value = true;
			sheet.Range["B4"].Formula = "=SUM(B2:B3)*2";

			GrapeCity.SharpCells.Range header = sheet.Range["A1:B1"];
			header.Font.Bold = true;
			header.Interior.Color = Color.Yellow;
			header.Interior.Pattern = Pattern.Solid;
			header.Borders[BordersIndex.EdgeBottom].LineStyle = SCBorderLineStyle.Thin;
			sheet.Range["B2"].NumberFormat = "#,##0.00";
			return book;
		}

		[Fact]
		public void WorkbookWithValuesFormulaAndStylesIsReadBackByNpoi()
		{
			string path = Save(MakeWorkbook(), "sales.xls");

			IWorkbook read;
			using (Stream file = File.OpenRead(path))
				read = WorkbookFactory.Create(file);
			ISheet sheet = read.GetSheet("Sales");
			Assert.NotNull(sheet);
			Assert.Equal("Region", sheet.GetRow(0).GetCell(0).StringCellValue);
			Assert.Equal("North", sheet.GetRow(1).GetCell(0).StringCellValue);
			Assert.Equal(1250.5, sheet.GetRow(1).GetCell(1).NumericCellValue);
			Assert.Equal(-3, sheet.GetRow(2).GetCell(1).NumericCellValue);
			Assert.True(sheet.GetRow(3).GetCell(0).BooleanCellValue);
			Assert.Equal("SUM(B2:B3)*2", sheet.GetRow(3).GetCell(1).CellFormula);

			ICell a1 = sheet.GetRow(0).GetCell(0);
			Assert.True(a1.CellStyle.GetFont(read).IsBold);
			Assert.Equal(FillPattern.SolidForeground, a1.CellStyle.FillPattern);
			Assert.Equal(NPOI.SS.UserModel.BorderStyle.Thin, a1.CellStyle.BorderBottom);
			Assert.Equal("#,##0.00", sheet.GetRow(1).GetCell(1).CellStyle.GetDataFormatString());
			Assert.Equal(FillPattern.NoFill, sheet.GetRow(1).GetCell(0).CellStyle.FillPattern);
		}

		[Fact]
		public void WorkbookIsReadBackBySharpCells()
		{
			string path = Save(MakeWorkbook(), "sales.xls");

			Worksheet sheet = new SCWorkbook(path).Worksheets["Sales"];
			Assert.NotNull(sheet);
			Assert.Equal("North", sheet.Range["A2"].Value);
			Assert.Equal(1250.5, sheet.Range["B2"].Value);
			Assert.Equal(true, sheet.Range["A4"].Value);
			Assert.Equal("=SUM(B2:B3)*2", sheet.Range["B4"].Formula);
			Assert.True(sheet.Range["A1"].Font.Bold);
			Assert.Equal(SCBorderLineStyle.Thin, sheet.Range["B1"].Borders[BordersIndex.EdgeBottom].LineStyle);
			Assert.Equal("#,##0.00", sheet.Range["B2"].NumberFormat);
		}

		/// <summary>
		/// A template whose tags name a data table's columns is filled: its tag row repeats once for
		/// each data row, the rows below move down and the formula over the tag row grows with it.
		/// </summary>
		[Fact]
		public void TemplateIsFilledFromDataTable()
		{
			SCWorkbook template = NewWorkbook();
			Worksheet sheet = template.Worksheets[1];
			sheet.Name = "Report";
			sheet.Range["A1"].Value = "Sales by region";
			sheet.Range["A1"].Font.Bold = true;
			sheet.Range["A1:B1"].Merge();
			sheet.Range["A2"].Value = "%%Sales.Region";
			sheet.Range["B2"].Value = "%%Sales.Amount";
			sheet.Range["A4"].Value = "Total";
			sheet.Range["B4"].Formula = "=SUM(B2:B2)";
			string templatePath = Save(template, "template.xls");

			string outputPath = FillTemplate(templatePath, Sales());

			Worksheet filled = new SCWorkbook(outputPath).Worksheets["Report"];
			Assert.True(filled.Range["A1"].Font.Bold);
			Assert.Equal("A1:B1", filled.Range["B1"].MergeArea.Address(false, false, ReferenceStyle.A1, false));
			Assert.Equal("North", filled.Range["A2"].Value);
			Assert.Equal(1250.5, filled.Range["B2"].Value);
			Assert.Equal("South", filled.Range["A3"].Value);
			Assert.Equal("East", filled.Range["A4"].Value);
			Assert.Equal(10.0, filled.Range["B4"].Value);
			Assert.Null(filled.Range["A5"].Value);
			Assert.Equal("Total", filled.Range["A6"].Value);
			Assert.Equal("=SUM(B2:B4)", filled.Range["B6"].Formula);
		}

		/// <summary>
		/// The strings of a filled template that don't fit one record go on in CONTINUE records
		/// that other readers take as well.
		/// </summary>
		[Fact]
		public void FilledTemplateStringsBeyondOneRecordAreReadByNpoi()
		{
			SCWorkbook template = NewWorkbook();
			template.Worksheets[1].Range["A1"].Value = "%%Notes.Text";
			string templatePath = Save(template, "template.xls");
			DataTable notes = new DataTable("Notes");
			notes.Columns.Add("Text", typeof(string));
			for (int i = 0; i < 1000; i++)
				notes.Rows.Add("note number " + i);

			string outputPath = FillTemplate(templatePath, notes);

			IWorkbook read;
			using (Stream file = File.OpenRead(outputPath))
				read = WorkbookFactory.Create(file);
			Assert.Equal("note number 999", read.GetSheetAt(0).GetRow(999).GetCell(0).StringCellValue);
		}

		/// <summary>A sheet whose name is a tag gives one sheet for each data row, named by it.</summary>
		[Fact]
		public void SheetNamedByTagRepeatsForEachRow()
		{
			SCWorkbook template = NewWorkbook();
			Worksheet sheet = template.Worksheets[1];
			sheet.Name = "%%Sales.Region";
			sheet.Range["A1"].Value = "Amount";
			sheet.Range["B1"].Value = "%%Sales.Amount";
			string outputPath = FillTemplate(Save(template, "template.xls"), Sales());

			SCWorkbook filled = new SCWorkbook(outputPath);
			Assert.Equal(3, filled.Worksheets.Count);
			Assert.Equal("Amount", filled.Worksheets["North"].Range["A1"].Value);
			Assert.Equal(1250.5, filled.Worksheets["North"].Range["B1"].Value);
			Assert.Equal(-3.0, filled.Worksheets["South"].Range["B1"].Value);
			Assert.Equal(10.0, filled.Worksheets["East"].Range["B1"].Value);
		}

		/// <summary>A tag bound to a column of a type a cell can't hold (a flag) is refused.</summary>
		[Fact]
		public void TemplateTagOfUnsupportedColumnTypeIsRefused()
		{
			SCWorkbook template = NewWorkbook();
			template.Worksheets[1].Range["A1"].Value = "%%Flags.Shipped";
			string templatePath = Save(template, "template.xls");
			DataTable flags = new DataTable("Flags");
			flags.Columns.Add("Shipped", typeof(bool));
			flags.Rows.Add(true);

			Assert.Throws<NotSupportedException>(() => FillTemplate(templatePath, flags));
		}

		/// <summary>A compound file without a workbook stream (another program's document) is refused.</summary>
		[Fact]
		public void CompoundFileWithoutWorkbookStreamIsRefused()
		{
			string path = Path.Combine(folder, "letter.xls");
			NPOI.POIFS.FileSystem.POIFSFileSystem document = new NPOI.POIFS.FileSystem.POIFSFileSystem();
			document.CreateDocument(new MemoryStream(new byte[4096]), "WordDocument");
			using (Stream file = File.Create(path))
				document.WriteFileSystem(file);

			Assert.Throws<ArgumentOutOfRangeException>(() => new SCWorkbook(path));
		}

		/// <summary>A workbook file that also holds an empty storage (no child entry) is read.</summary>
		[Fact]
		public void WorkbookWithAnEmptyStorageIsReadBySharpCells()
		{
			string saved = Save(MakeWorkbook(), "sales.xls");
			string path = Path.Combine(folder, "with-storage.xls");
			NPOI.POIFS.FileSystem.POIFSFileSystem document;
			using (Stream file = File.OpenRead(saved))
				document = new NPOI.POIFS.FileSystem.POIFSFileSystem(file);
			document.Root.CreateDirectory("Empty");
			using (Stream file = File.Create(path))
				document.WriteFileSystem(file);

			Assert.Equal("North", new SCWorkbook(path).Worksheets["Sales"].Range["A2"].Value);
		}

		/// <summary>Page numbers and other field codes of a footer are read back as written.</summary>
		[Fact]
		public void FooterFieldCodesAreReadBack()
		{
			SCWorkbook book = NewWorkbook();
			book.Worksheets[1].PageSetup.CenterFooter = "Page &P of &N";
			book.Worksheets[1].PageSetup.RightHeader = "&D";
			string path = Save(book, "footer.xls");

			var read = new SCWorkbook(path).Worksheets[1].PageSetup;
			Assert.Equal("Page &P of &N", read.CenterFooter);
			Assert.Equal("&D", read.RightHeader);
		}

		/// <summary>A sheet's paper size, orientation and zoom are read back as saved.</summary>
		[Fact]
		public void PageSetupIsReadBack()
		{
			SCWorkbook book = NewWorkbook();
			var setup = book.Worksheets[1].PageSetup;
			setup.PaperSize = GrapeCity.SharpCells.PaperSize.Letter;
			setup.PageOrientation = PageOrientation.Landscape;
			setup.Zoom = 75;
			string path = Save(book, "setup.xls");

			var read = new SCWorkbook(path).Worksheets[1].PageSetup;
			Assert.Equal(GrapeCity.SharpCells.PaperSize.Letter, read.PaperSize);
			Assert.Equal(PageOrientation.Landscape, read.PageOrientation);
			Assert.Equal(75, read.Zoom);
		}

		/// <summary>A cell with only an up diagonal keeps its line style and colour.</summary>
		[Fact]
		public void UpDiagonalBorderIsReadBack()
		{
			SCWorkbook book = NewWorkbook();
			var diagonal = book.Worksheets[1].Range["B2"].Borders[BordersIndex.DiagonalUp];
			diagonal.LineStyle = SCBorderLineStyle.Dashed;
			diagonal.Color = Color.Red;
			string path = Save(book, "diagonal.xls");

			var read = new SCWorkbook(path).Worksheets[1].Range["B2"].Borders[BordersIndex.DiagonalUp];
			Assert.Equal(SCBorderLineStyle.Dashed, read.LineStyle);
			Assert.Equal(Color.Red.ToArgb(), read.Color.ToArgb());
		}

		/// <summary>A block whose cells differ in bold reads as undefined, not as its first cell's value.</summary>
		[Fact]
		public void MixedBoldOfBlockReadsUndefined()
		{
			Worksheet sheet = NewWorkbook().Worksheets[1];
			sheet.Range["A1"].Font.Bold = true;
			sheet.Range["B1"].Font.Bold = false;

			Assert.Null(sheet.Range["A1:B1"].Font.Bold);
		}

		/// <summary>Operators of equal precedence are grouped left to right, as another reader evaluates them.</summary>
		[Fact]
		public void RepeatedSubtractionIsGroupedLeftToRight()
		{
			SCWorkbook book = NewWorkbook();
			book.Worksheets[1].Name = "Calc";
			book.Worksheets[1].Range["A1"].Formula = "=10-4-3";
			string path = Save(book, "calc.xls");

			IWorkbook read;
			using (Stream file = File.OpenRead(path))
				read = WorkbookFactory.Create(file);
			ICell a1 = read.GetSheet("Calc").GetRow(0).GetCell(0);
			Assert.Equal(3.0, read.GetCreationHelper().CreateFormulaEvaluator().Evaluate(a1).NumberValue);
		}

		/// <summary>A formula over whole rows given by their numbers is a reference, not a number.</summary>
		[Fact]
		public void WholeRowReferenceInFormulaIsReference()
		{
			SCWorkbook book = NewWorkbook();
			Worksheet sheet = book.Worksheets[1];
			sheet.Name = "Rows";
			sheet.Range["A2"].Value = 1.0;
			sheet.Range["C3"].Value = 2.0;
			sheet.Range["A5"].Formula = "=SUM(2:3)";
			string path = Save(book, "rows.xls");

			IWorkbook read;
			using (Stream file = File.OpenRead(path))
				read = WorkbookFactory.Create(file);
			ICell a5 = read.GetSheet("Rows").GetRow(4).GetCell(0);
			Assert.Equal(3.0, read.GetCreationHelper().CreateFormulaEvaluator().Evaluate(a5).NumberValue);
		}

		/// <summary>A file whose first sheet is hidden and a later one visible opens.</summary>
		[Fact]
		public void FileWithHiddenFirstSheetOpens()
		{
			string path = Path.Combine(folder, "hidden.xls");
			NPOI.HSSF.UserModel.HSSFWorkbook written = new NPOI.HSSF.UserModel.HSSFWorkbook();
			written.CreateSheet("Data").CreateRow(0).CreateCell(0).SetCellValue("hidden");
			written.CreateSheet("Report").CreateRow(0).CreateCell(0).SetCellValue("shown");
			written.SetActiveSheet(1);
			written.SetSelectedTab(1);
			written.SetSheetHidden(0, SheetState.Hidden);
			using (Stream file = File.Create(path))
				written.Write(file);

			Assert.Equal("shown", new SCWorkbook(path).Worksheets["Report"].Range["A1"].Value);
		}

		/// <summary>A tag sorted descending orders the filled rows by its column, largest first.</summary>
		[Fact]
		public void TemplateRowsSortDescendingByTheTagsColumn()
		{
			SCWorkbook template = NewWorkbook();
			Worksheet sheet = template.Worksheets[1];
			sheet.Name = "Report";
			sheet.Range["A1"].Value = "%%Sales.Region";
			sheet.Range["B1"].Value = "%%Sales.Amount,sort(0;desc)";

			string outputPath = FillTemplate(Save(template, "template.xls"), Sales());

			Worksheet filled = new SCWorkbook(outputPath).Worksheets["Report"];
			Assert.Equal("North", filled.Range["A1"].Value);
			Assert.Equal(1250.5, filled.Range["B1"].Value);
			Assert.Equal("East", filled.Range["A2"].Value);
			Assert.Equal("South", filled.Range["A3"].Value);
			Assert.Equal(-3.0, filled.Range["B3"].Value);
		}
	}
}
