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
			report.PageSettings.DefaultPaperSize = false; // Letter, not the default printer's paper (A4 on the CUPS printer)
			report.PageSettings.PaperWidth = 8.5f;
			report.PageSettings.PaperHeight = 11f;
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
	}
}
