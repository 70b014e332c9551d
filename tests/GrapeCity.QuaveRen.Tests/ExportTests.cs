using System;
using System.Drawing;
using System.IO;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Style;
using NPOI.SS.UserModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	using BorderLineStyle = GrapeCity.SpreadBuilder.Style.BorderLineStyle;

	/// <summary>Exports: the spreadsheet writer's files read back by another reader (NPOI).</summary>
	public class ExportTests
	{
		private static Workbook MakeWorkbook(FileFormat format)
		{
			var workbook = new Workbook { FileFormat = format };
			DDSheet sheet = workbook.Sheets.AddNew();
			sheet.Name = "Sales";
			sheet.Cell(0, 0).SetValue("Region");
			sheet.Cell(0, 1).SetValue("Amount");
			sheet.Cell(1, 0).SetValue("North");
			sheet.Cell(1, 1).SetValue(1250.5);
			sheet.Cell(2, 0).SetValue("South");
			sheet.Cell(2, 1).SetValue(-3);
			sheet.Cell(3, 0).SetValue(BiffCellBoolErrValues.True);
			sheet.Cell(4, 0).SetValue("Total over both columns");
			sheet.Cell(4, 0).Merge(1, 2);

			DDCell header = sheet.Cell(0, 0);
			header.FontBold = true;
			header.FillColor = Color.FromArgb(255, 204, 0);
			header.BorderBottomStyle = BorderLineStyle.Thin;
			sheet.Cell(1, 1).NumberFormat = "#,##0.00";
			workbook.Sheets.AddNew().Cell(0, 0).SetValue("second");
			return workbook;
		}

		private static byte[] Save(Workbook workbook)
		{
			var stream = new MemoryStream();
			workbook.Save(stream);
			return stream.ToArray();
		}

		private static NPOI.SS.UserModel.BorderStyle BottomBorder(IWorkbook book, ICellStyle style)
		{
			// NPOI's xlsx reader shows a format's border only when the format also carries
			// applyBorder, which Excel does not need and the writer does not write.
			var xssfStyle = style as NPOI.XSSF.UserModel.XSSFCellStyle;
			if (xssfStyle == null)
				return style.BorderBottom;
			var styles = ((NPOI.XSSF.UserModel.XSSFWorkbook)book).GetStylesSource();
			return styles.GetBorderAt((int)xssfStyle.GetCoreXf().borderId).GetBorderStyle(NPOI.XSSF.UserModel.Extensions.BorderSide.BOTTOM);
		}

		[Theory]
		[InlineData(FileFormat.Xls)]
		[InlineData(FileFormat.Xlsx)]
		public void WorkbookWithCellsStylesAndMergeIsReadBack(FileFormat format)
		{
			byte[] file = Save(MakeWorkbook(format));
			IWorkbook read = WorkbookFactory.Create(new MemoryStream(file));

			Assert.Equal(2, read.NumberOfSheets);
			Assert.Equal("Sheet1", read.GetSheetName(1));
			ISheet sheet = read.GetSheet("Sales");
			Assert.Equal("Region", sheet.GetRow(0).GetCell(0).StringCellValue);
			Assert.Equal("Amount", sheet.GetRow(0).GetCell(1).StringCellValue);
			Assert.Equal("North", sheet.GetRow(1).GetCell(0).StringCellValue);
			Assert.Equal(1250.5, sheet.GetRow(1).GetCell(1).NumericCellValue);
			Assert.Equal(-3, sheet.GetRow(2).GetCell(1).NumericCellValue);
			Assert.True(sheet.GetRow(3).GetCell(0).BooleanCellValue);
			Assert.Equal("second", read.GetSheetAt(1).GetRow(0).GetCell(0).StringCellValue);

			Assert.Equal(1, sheet.NumMergedRegions);
			var merged = sheet.GetMergedRegion(0);
			Assert.Equal(4, merged.FirstRow);
			Assert.Equal(4, merged.LastRow);
			Assert.Equal(0, merged.FirstColumn);
			Assert.Equal(1, merged.LastColumn);

			ICellStyle style = sheet.GetRow(0).GetCell(0).CellStyle;
			Assert.True(read.GetFontAt(style.FontIndex).IsBold);
			Assert.Equal(FillPattern.SolidForeground, style.FillPattern);
			Assert.Equal(NPOI.SS.UserModel.BorderStyle.Thin, BottomBorder(read, style));
			Assert.False(read.GetFontAt(sheet.GetRow(1).GetCell(0).CellStyle.FontIndex).IsBold);
			Assert.Equal("#,##0.00", sheet.GetRow(1).GetCell(1).CellStyle.GetDataFormatString());

			if (format == FileFormat.Xlsx)
			{
				// Every cell format names an existing cell style format, or Excel repairs the file.
				using (var package = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(new MemoryStream(file), false))
				{
					var styles = package.WorkbookPart.WorkbookStylesPart.Stylesheet;
					int styleFormats = styles.CellStyleFormats.ChildElements.Count;
					Assert.All(styles.CellFormats.Elements<DocumentFormat.OpenXml.Spreadsheet.CellFormat>(), f => Assert.True(f.FormatId.Value < styleFormats));
				}
			}
		}

		[Fact]
		public void PasswordProtectedXlsxIsEncryptedAndOpensWithThePassword()
		{
			var workbook = new Workbook { FileFormat = FileFormat.Xlsx };
			workbook.Sheets.AddNew().Cell(0, 0).SetValue("secret text");
			workbook.Security.Password = "pw";
			var stream = new MemoryStream();
			workbook.Save(stream);

			// The package goes into a compound file with the encryption info and the encrypted
			// package stream; a reader decrypts it with the password only.
			stream.Position = 0;
			var file = new NPOI.POIFS.FileSystem.POIFSFileSystem(stream);
			var decryptor = NPOI.POIFS.Crypt.Decryptor.GetInstance(new NPOI.POIFS.Crypt.EncryptionInfo(file));
			Assert.False(decryptor.VerifyPassword("wrong"));
			Assert.True(decryptor.VerifyPassword("pw"));
			var read = new NPOI.XSSF.UserModel.XSSFWorkbook(decryptor.GetDataStream(file));
			Assert.Equal("secret text", read.GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
		}

		[Fact]
		public void CellStylesAreSharedAndReadBackThroughTheCell()
		{
			var workbook = new Workbook();
			DDSheet sheet = workbook.Sheets.AddNew();
			DDCell a = sheet.Cell(0, 0);
			DDCell b = sheet.Cell(0, 1);
			a.FontItalic = true;
			b.FontItalic = true;
			a.ForeColor = Color.Red;
			a.Hyperlink = "http://localhost/report";

			Assert.True(a.FontItalic);
			Assert.Equal(Color.Red.ToArgb(), a.ForeColor.ToArgb());
			Assert.Equal("http://localhost/report", a.Hyperlink);
			Assert.False(sheet.Cell(1, 0).FontItalic);

			b.Merge(2, 2);
			Assert.True(sheet.Cell(1, 2).IsMerged);
			// A merge over an old one replaces it; unmerging any of its cells removes it.
			a.Merge(1, 2);
			Assert.False(sheet.Cell(1, 2).IsMerged);
			sheet.Cell(0, 1).UnMerge();
			Assert.False(a.IsMerged);
		}

		[Fact]
		public void WriterRefusesWhatTheFormatCannotHold()
		{
			var workbook = new Workbook();
			Assert.Throws<NoDDSheetsException>(() => workbook.Save(new MemoryStream()));

			DDSheet sheet = workbook.Sheets.AddNew();
			Assert.Throws<RowCountOutOfRangeException>(() => sheet.Cell(65536, 0));
			Assert.Throws<ColumnCountOutOfRangeException>(() => sheet.Cell(0, 256));
			workbook.FileFormat = FileFormat.Xlsx;
			Assert.NotNull(sheet.Cell(65536, 256));

			Assert.Throws<InvalidDDSheetNameException>(() => sheet.Name = "a/b");
			workbook.Sheets.AddNew();
			Assert.Throws<DDSheetNameAlreadyExistsException>(() => sheet.Name = "SHEET2");
			Assert.Throws<ArgumentOutOfRangeException>(() => sheet.Cell(0, 0).FontSize = 0);

			workbook.FileFormat = FileFormat.Xls;
			workbook.Security.Password = new string('x', 16);
			Assert.Throws<InvalidPasswordException>(() => workbook.Save(new MemoryStream()));
		}

		[Fact]
		public void ChangingACellsAlignmentOrFillReplacesTheOldOne()
		{
			DDCell cell = new Workbook().Sheets.AddNew().Cell(0, 0);
			cell.Alignment = HorzAlignments.Left;
			cell.Alignment = HorzAlignments.Center;
			cell.FillColor = Color.Red;
			cell.FillColor = Color.Transparent;

			Assert.Equal(HorzAlignments.Center, cell.Alignment);
			Assert.Equal(Color.Transparent.ToArgb(), cell.FillColor.ToArgb());
		}

		[Fact]
		public void NoDecimalsStandardFormatBecomesANumberFormat()
		{
			FormatConverter.GetExcelFormatAndValue("N0", 0, 0, 1234.0, "1,234", out string format, out object value);

			Assert.StartsWith("#,##0", format);
			Assert.Equal(1234.0, value);
		}
	}
}
