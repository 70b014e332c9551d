using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;
using ZXing;
using ZXing.Common;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The barcode control's 2D symbologies: QR code and Data Matrix on a section report page,
	/// drawn through the GDI+ back end and read back from the pixels with ZXing's reader.
	/// </summary>
	public class BarcodeTests
	{
		private static Bitmap RunAndDraw(Barcode barcode)
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			var detail = report.Sections.Cast<Section>().First();
			detail.Height = 3f;
			detail.Controls.Add(barcode);
			// Unlicensed, Run is refused; the test starts behind that check.
			typeof(SectionReport).GetMethod("RunImpl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, new object[] { false });
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Dispose();
			var bitmap = new Bitmap(850, 1100);
			bitmap.SetResolution(100, 100);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				report.Document.Pages[0].Draw(g, new RectangleF(0, 0, 8.5f, 11f));
			}
			return bitmap;
		}

		private static Result Decode(Bitmap bitmap, BarcodeFormat format)
		{
			// The barcode (pixels 200 to 400) with a white margin; the page's other marks stay out.
			const int size = 400;
			var luminance = new byte[size * size];
			for (int y = 0; y < size; y++)
				for (int x = 0; x < size; x++)
					luminance[y * size + x] = bitmap.GetPixel(100 + x, 100 + y).G;
			var source = new RGBLuminanceSource(luminance, size, size, RGBLuminanceSource.BitmapFormat.Gray8);
			var hints = new Dictionary<DecodeHintType, object>
			{
				{ DecodeHintType.POSSIBLE_FORMATS, new List<BarcodeFormat> { format } },
				{ DecodeHintType.TRY_HARDER, true },
			};
			return new MultiFormatReader().decode(new BinaryBitmap(new HybridBinarizer(source)), hints);
		}

		// Job: a QR code (model 2, by the engine's own encoder) drawn on a report page; the
		// digits take numeric mode, the second value byte mode and version 3 or more.
		[Theory]
		[InlineData("4006381333931")]
		[InlineData("https://example.org/orders?id=2026-0042&lot=7")]
		public void QRCodeOnAReportPageReadsBack(string value)
		{
			var barcode = new Barcode { Name = "Code", Style = BarCodeStyle.QRCode, Text = value, CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(1f, 1f), Size = new SizeF(2f, 2f) };
			using (var bitmap = RunAndDraw(barcode))
			{
				Assert.True(Enumerable.Range(200, 200).Count(x => bitmap.GetPixel(x, 300).G < 128) > 20, "dark modules");
				Assert.Equal(value, Decode(bitmap, BarcodeFormat.QR_CODE)?.Text);
			}
		}

		// Job: a Data Matrix (ECC 200, by the engine's own encoder) drawn on a report page.
		[Fact]
		public void DataMatrixOnAReportPageReadsBack()
		{
			var barcode = new Barcode { Name = "Code", Style = BarCodeStyle.DataMatrix, Text = "LOT 2026-0042", CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(1f, 1f), Size = new SizeF(2f, 2f) };
			using (var bitmap = RunAndDraw(barcode))
			Assert.Equal("LOT 2026-0042", Decode(bitmap, BarcodeFormat.DATA_MATRIX)?.Text);
		}

		// The error correction level set is the one encoded (the level enum's values are the
		// format bits, not the table order).
		[Fact]
		public void QRCodeKeepsItsErrorCorrectionLevel()
		{
			var barcode = new Barcode { Name = "Code", Style = BarCodeStyle.QRCode, Text = "ORDER 42", CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(1f, 1f), Size = new SizeF(2f, 2f) };
			barcode.QRCode.ErrorLevel = BarCodes.QRCodeErrorLevel.H;
			using (var bitmap = RunAndDraw(barcode))
				Assert.Equal("H", Decode(bitmap, BarcodeFormat.QR_CODE)?.ResultMetadata[ResultMetadataType.ERROR_CORRECTION_LEVEL]);
		}
	}
}
