using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.Documents.Pdf;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;
using PdfExport = GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport;
using PdfVersion = GrapeCity.QuaveRen.Core.Export.Pdf.Section.PdfVersion;

namespace GrapeCity.QuaveRen.Tests
{
	// The section PDF export: a section report made up for the test, run behind its licence check (as SectionReportTests
	// does), written by the public section PdfExport through the core export and 112's renderer, read back with the
	// document library.
	public class SectionPdfExportTests
	{
		private static SectionDocument RunReport()
		{
			var table = new DataTable("Orders");
			table.Columns.Add("Customer", typeof(string));
			for (int i = 0; i < 60; i++)
				table.Rows.Add("Customer " + i);
			var report = new SectionReport { DataSource = table };
			report.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Letter; // 9 in between the margins: 30 rows a page, whatever the printer's paper
			report.Sections.Add(SectionType.Detail, "Detail");
			var detail = report.Sections[0];
			detail.Height = 0.3f;
			detail.Controls.Add(new TextBox { Name = "CustomerBox", DataField = "Customer", Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
			Assert.Throws<System.ComponentModel.LicenseException>(() => report.Run(false));
			typeof(SectionReport).GetMethod("RunImpl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, new object[] { false });
			return report.Document;
		}

		private static EldeRaDocument Export(PdfExport export, SectionDocument document, string pageRange)
		{
			var stream = new MemoryStream();
			export.Export(document, stream, pageRange);
			var pdf = new EldeRaDocument();
			pdf.Load(new MemoryStream(stream.ToArray()));
			return pdf;
		}

		[Fact]
		public void SectionDocumentIsWrittenPageByPageWithItsText()
		{
			var document = RunReport();

			var pdf = Export(new PdfExport(), document, string.Empty);
			Assert.Equal(document.Pages.Count, pdf.Pages.Count);
			var first = pdf.Pages[0].GetText();
			Assert.Contains("Customer 0", first);
			Assert.DoesNotContain("Customer 30", first);
			Assert.Contains("Customer 59", pdf.Pages[1].GetText());
			Assert.Contains("An evaluation period for QuaveRen has expired", first); // unlicensed: the pages' evaluation notice
		}

		[Fact]
		public void PageRangeGivesOnlyThosePages()
		{
			var document = RunReport();

			var pdf = Export(new PdfExport(), document, "2," + (document.Pages.Count + 5));
			Assert.Equal(1, pdf.Pages.Count); // a page beyond the document is skipped by the page filter
			var text = pdf.Pages[0].GetText();
			Assert.Contains("Customer 30", text);
			Assert.DoesNotContain("Customer 29", text);
		}

		[Fact]
		public void ProfessionalFeatureOutputCarriesTheEvaluationNoticeUnlicensed()
		{
			var export = new PdfExport();
			export.Settings.Attachments.Add(new AttachmentInfo { Name = "data.txt", Content = new byte[] { 65, 66 } });

			var pdf = Export(export, RunReport(), "1");
			Assert.Contains("Professional Edition", pdf.Pages[0].GetText()); // attachments are a licensed feature
			Assert.Equal(1, pdf.EmbeddedFiles.Count);
			Assert.DoesNotContain("Professional Edition", Export(new PdfExport(), RunReport(), "1").Pages[0].GetText());
		}

		[Fact]
		public void UnknownMetadataNamespaceIsRefused()
		{
			var export = new PdfExport();
			export.Settings.AdditionalMetadata.Add(new AdditionalMetadataInfo { Namespace = (AdditionalMetadataNamespace)7, Key = "k", Value = "v" });

			var e = Assert.Throws<ArgumentException>(() => export.Export(RunReport(), new MemoryStream()));
			Assert.Equal("7", e.Message);
			Assert.Throws<ArgumentNullException>(() => new PdfExport().Export((SectionDocument)null, new MemoryStream()));
		}

		[Fact]
		public void JpegWithTheQuarterTurnTagIsConvertedTurned()
		{
			byte[] jpeg;
			using (var bmp = new Bitmap(40, 20))
			using (var ms = new MemoryStream())
			{
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.Red);
					g.FillRectangle(Brushes.Blue, 20, 0, 20, 20);
				}
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
				jpeg = ms.ToArray();
			}
			// Orientation 6, the usual tag of an upright photo from a camera held on its side: the
			// picture is turned a quarter clockwise, so it is seen 20 wide and 40 high, with the
			// stored left half (red) on top and the right half (blue) below.
			byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0,
				1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
			var bytes = jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray();

			var data = new GrapeCity.QuaveRen.Core.Document.Drawing.Gc.GcImageConverterService(null).Convert(new MemoryStream(bytes),
				new[] { GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat.Jpeg }, true);
			using (var image = new Bitmap(data.MemoryStream))
			{
				Assert.Equal(20, image.Width);
				Assert.Equal(40, image.Height);
				Color top = image.GetPixel(10, 10), bottom = image.GetPixel(10, 30);
				Assert.True(top.R > top.B && bottom.B > bottom.R, "top " + top + ", bottom " + bottom);
			}
		}

		[Fact]
		public void MetafileBitBltRecordReadsItsOwnBitmap()
		{
			// A metafile's BitBlt record, after its type and size, carrying a 2x2 32-bit bitmap: the rows
			// are stored bottom up, red then green.
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			foreach (var v in new[] { 0, 0, 0, 0, 0, 0, 2, 2, 0x00CC0020, 0, 0 }) w.Write(v);
			foreach (var f in new[] { 1f, 0f, 0f, 1f, 0f, 0f }) w.Write(f);
			foreach (var v in new[] { 0, 0, 100, 40, 140, 16, 40, 2, 2, 0x00200001, 0, 0, 0, 0, 0, 0 }) w.Write(v);
			w.Write(new byte[] { 0, 0, 255, 0, 0, 0, 255, 0, 0, 255, 0, 0, 0, 255, 0, 0 });
			ms.Position = 0;
			var engine = typeof(PageReport).Assembly;
			var type = engine.GetType("DataDynamics.GDI.Metafiles.Records.BitBlt", true);
			var record = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { new BinaryReader(ms), Enum.Parse(engine.GetType("DataDynamics.GDI.EmfRecordType", true), "BitBlt"), 156 }, null);
			var image = (Bitmap)type.GetField("image", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(record);
			Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(0, 0).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 1).ToArgb());
			Assert.Equal(148, ms.Position); // the next record starts right after this one
		}
	}
}
