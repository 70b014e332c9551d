using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.IO;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using IGraphicsRenderer = GrapeCity.QuaveRen.Drawing.IGraphicsRenderer;
using GraphicsRenderContext = GrapeCity.QuaveRen.Drawing.GraphicsRenderContext;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;
using ZXing;
using ZXing.Common;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The barcode control's symbologies drawn by the engine's own encoders (QR code, GS1 QR, Micro QR,
	/// Data Matrix, GS1 DataBar Expanded) on a section report page,
	/// drawn through the GDI+ back end and read back from the pixels with ZXing's reader.
	/// </summary>
	public class BarcodeTests
	{
		private static SectionReport Run(Barcode barcode)
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			var detail = report.Sections.Cast<Section>().First();
			detail.Height = 3f;
			detail.Controls.Add(barcode);
			// Unlicensed, Run is refused; the test starts behind that check.
			typeof(SectionReport).GetMethod("RunImpl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, new object[] { false });
			return report;
		}

		private static Bitmap RunAndDraw(Barcode barcode, int dpi = 100)
		{
			using (var report = Run(barcode))
			{
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Dispose();
				var bitmap = new Bitmap(dpi * 17 / 2, dpi * 11);
				bitmap.SetResolution(dpi, dpi);
				using (var g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					// Drawn at its own size (scale 1 both ways): with a printer the page takes its paper (A4 is 11.69 in high).
					var page = report.Document.Pages[0];
					page.Draw(g, new RectangleF(0, 0, page.Width, page.Height));
				}
				return bitmap;
			}
		}

		private static Result Decode(Bitmap bitmap, BarcodeFormat format, int width = 400)
		{
			// The barcode (from pixel 200) with a white margin; the page's other marks stay out.
			int scale = bitmap.Width / 850, size = 400 * scale;
			width *= scale;
			var luminance = new byte[width * size];
			for (int y = 0; y < size; y++)
				for (int x = 0; x < width; x++)
					luminance[y * width + x] = bitmap.GetPixel(100 * scale + x, 100 * scale + y).G;
			var source = new RGBLuminanceSource(luminance, width, size, RGBLuminanceSource.BitmapFormat.Gray8);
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

		// Job: a GS1 QR code (the engine's own QR encoder in FNC1 mode); a new line ends a variable-length field.
		[Fact]
		public void GS1QRCodeIsEncodedInFnc1Mode()
		{
			var barcode = new Barcode { Name = "Code", Style = BarCodeStyle.GS1QRCode, Text = "010950110153000310AB-123\n21778", CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(1f, 1f), Size = new SizeF(2f, 2f) };
			using (var bitmap = RunAndDraw(barcode))
			{
				var result = Decode(bitmap, BarcodeFormat.QR_CODE);
				Assert.Equal("010950110153000310AB-123\u001d21778", result?.Text);
				Assert.Equal("]Q3", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
			}
		}

		// Job: GS1 DataBar Expanded (the engine's own encoder), in one row and stacked in two.
		[Theory]
		[InlineData(BarCodeStyle.RSSExpanded)]
		[InlineData(BarCodeStyle.RSSExpandedStacked)]
		public void RssExpandedReadsBack(BarCodeStyle style)
		{
			const string value = "(01)09501101530003(10)AB1234";
			var barcode = new Barcode { Name = "Code", Style = style, Text = value, CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(0.5f, 1f), Size = new SizeF(4f, 2f) };
			using (var bitmap = RunAndDraw(barcode, 200))
				Assert.Equal(value, Decode(bitmap, BarcodeFormat.RSS_EXPANDED, 700)?.Text);
		}

		private sealed class BarRecorder : Extensibility.Rendering.Components.Barcode.IDrawingDevice
		{
			public readonly List<RectangleF> Bars = new List<RectangleF>();
			public void FillRectangle(RectangleF bounds) => Bars.Add(bounds);
			public void DrawString(string text, RectangleF bounds) { }
			public SizeF MeasureString(string text) => SizeF.Empty;
			public void FillPolygon(PointF[] bounds) { }
			public void DrawEllipse(PointF center, float rx, float ry, float width) { }
		}

		// GS1 DataBar Expanded Stacked with a composite component, in two rows: every bar of a row,
		// its guards too, starts at the row's top and takes the row's height.
		[Fact]
		public void StackedCompositeRowsKeepTheirGuardsInLine()
		{
			var type = typeof(SectionReport).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.CompositeBarcodeRenderer", true);
			var engine = System.Activator.CreateInstance(type, true);
			type.GetField("GS1CompositeType").SetValue(engine, BarCodes.GS1CompositeType.CCA);
			type.GetField("MinHeight").SetValue(engine, 1d);
			type.GetProperty("Encoding").SetValue(engine, System.Text.Encoding.ASCII);
			type.GetProperty("Value").SetValue(engine, "(01)09501101530003(10)AB1234");
			type.GetField("ClipSize").SetValue(engine, new SizeF(4 * 1440, 2 * 1440));
			type.GetMethod("CalculateSize").Invoke(engine, null);
			var device = new BarRecorder();
			type.GetMethod("Render").Invoke(engine, new object[] { device, PointF.Empty });

			Assert.Equal(2, (int)type.GetField("RowCount").GetValue(engine));
			var rowBars = device.Bars.Where(b => b.Height > 500).Select(b => (System.Math.Round(b.Top), System.Math.Round(b.Height))).Distinct();
			Assert.Equal(2, rowBars.Count());
		}

		// Job: a Micro QR code (the engine's own encoder; five digits with error detection only take M1):
		// an 11 x 11 symbol with its timing pattern and the format information of M1, BCH-checked.
		[Fact]
		public void MicroQRCodeDrawsAnM1Symbol()
		{
			var barcode = new Barcode { Name = "Code", Style = BarCodeStyle.MicroQRCode, Text = "12345", CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(1f, 1f), Size = new SizeF(2f, 2f) };
			barcode.MicroQRCode.ErrorLevel = BarCodes.MicroQRCodeErrorLevel.None;
			using (var bitmap = RunAndDraw(barcode))
			{
				var dark = (from x in Enumerable.Range(150, 300) from y in Enumerable.Range(150, 300) where bitmap.GetPixel(x, y).G < 128 select new Point(x, y)).ToList();
				int left = dark.Min(p => p.X), top = dark.Min(p => p.Y), size = dark.Max(p => p.X) - left + 1;
				System.Func<int, int, int> module = (row, column) => bitmap.GetPixel(left + (2 * column + 1) * size / 22, top + (2 * row + 1) * size / 22).G < 128 ? 1 : 0;
				Assert.Equal(size, dark.Max(p => p.Y) - top + 1);
				Assert.Equal(new[] { 1, 0, 1 }, new[] { module(0, 8), module(0, 9), module(0, 10) });
				int format = 0;
				for (int column = 1; column <= 8; column++)
					format = format << 1 | module(8, column);
				for (int row = 7; row >= 1; row--)
					format = format << 1 | module(row, 8);
				format ^= 0x4445;
				Assert.Equal(0, format >> 12);
				Assert.Equal(ZXing.QrCode.Internal.MatrixUtil.calculateBCHCode(format >> 10, 0x537), format & 0x3FF);
			}
		}

		// Options compared with null (as a collection or a designer does) are unequal, not a crash.
		[Fact]
		public void BarcodeOptionsAreNotEqualToNull()
		{
			Assert.False(new BarCodes.MicroQRCodeOptions().Equals(null));
			Assert.False(new BarCodes.QRCodeOptions().Equals(null));
		}

		private sealed class HostConfiguration : Configuration.IConfigurationProvider
		{
			public string Content => string.Empty;
		}

		private static IEnumerable<ILayoutArea> Areas(ILayoutArea area) => new[] { area }.Concat(area.Children.SelectMany(Areas));

		private static string[] Texts(SectionReport report) =>
			report.Document.Pages[0].CanvasItems.OfType<DrawText2>().Select(item => item.Text).ToArray();

		// Job: a value its symbology refuses (EAN-13 "12AB") doesn't stop the run: the section
		// report's control shows the error's name, the page report's item its invalid-barcode text.
		[Fact]
		public void RefusedValueDoesNotStopTheRun()
		{
			using (var report = Run(new Barcode { Name = "Code", Style = BarCodeStyle.EAN_13, Text = "12AB", Location = new PointF(1f, 1f), Size = new SizeF(2f, 1f) }))
				Assert.Contains("Error_BadValue", Texts(report));
			using (var bitmap = DrawPageReportBarcode("EAN_13", "12AB"))
				Assert.Null(Decode(bitmap, BarcodeFormat.EAN_13));
		}

		// Job: Code 128 A, B and C encode in their own code set (B takes digits one a symbol, C two)
		// and refuse what the set can't hold.
		[Fact]
		public void Code128CodeSetsEncodeAsNamed()
		{
			foreach (var (style, bars) in new[] { (BarCodeStyle.Code_128_B, 22), (BarCodeStyle.Code_128_C, 16), (BarCodeStyle.Code_128auto, 16) })
				using (var bitmap = RunAndDraw(new Barcode { Name = "Code", Style = style, Text = "1234", CaptionPosition = BarCodeCaptionPosition.None, Location = new PointF(1f, 1f), Size = new SizeF(2f, 1f) }, 200))
				{
					Assert.Equal("1234", Decode(bitmap, BarcodeFormat.CODE_128)?.Text);
					Assert.Equal(bars, Enumerable.Range(350, 500).Count(x => bitmap.GetPixel(x, 500).G < 128 && bitmap.GetPixel(x - 1, 500).G >= 128));
				}
			foreach (var (style, value) in new[] { (BarCodeStyle.Code_128_C, "ABC"), (BarCodeStyle.Code_128_A, "abc") })
				using (var report = Run(new Barcode { Name = "Code", Style = style, Text = value, Location = new PointF(1f, 1f), Size = new SizeF(2f, 1f) }))
					Assert.Contains("Error_BadValue", Texts(report));
		}

		private static Bitmap DrawPageReportBarcode(string symbology, string value)
		{
			string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems>
    <CustomReportItem Name=""Code""><Type>Barcode</Type><Left>2in</Left><Top>2in</Top><Width>2in</Width><Height>2in</Height>
      <CustomProperties>
        <CustomProperty><Name>dd:Symbology</Name><Value>" + symbology + @"</Value></CustomProperty>
        <CustomProperty><Name>dd:Value</Name><Value>" + value + @"</Value></CustomProperty>
      </CustomProperties>
    </CustomReportItem>
  </ReportItems><Height>4in</Height></Body>
  <Width>6in</Width>
</Report>";
			var bitmap = new Bitmap(850, 1100);
			using (var report = new PageReport(new StringReader(rdlx)))
			using (var metrics = new TextMetricsProvider())
			{
				bitmap.SetResolution(100, 100);
				report.ConfigurationProvider = new HostConfiguration();
				// Unlicensed, rendering the document is refused; the test starts behind that check.
				var run = (IReport)typeof(PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(run, metrics, TargetDeviceKind.Paper, InteractivityType.None))
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					var area = Areas(layout.Pages.First().BodyArea).First(a => a.ContentRange?.Owner?.GetType().Name == "Barcode");
					var renderer = RenderersFactory.Instance.GetRenderer<IGraphicsRenderer>(area.ContentRange.Owner);
					renderer.Render(new GraphicsRenderContext(null, GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Inch), metrics, RenderersFactory.Instance, null), area);
				}
			}
			return bitmap;
		}

		// Job: a page report's barcode item (QR code) laid out and drawn by its renderer.
		[Fact]
		public void PageReportBarcodeItemDrawsAQRCode()
		{
			using (var bitmap = DrawPageReportBarcode("QRCode", "INVOICE 2026-0042"))
				Assert.Equal("INVOICE 2026-0042", Decode(bitmap, BarcodeFormat.QR_CODE)?.Text);
		}
	}
}
