using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// Section reports: a layout built in code, saved as .rpx and loaded back; run over a data
	/// table made up for the test, with a group header, a detail bound to fields and a page
	/// header/footer with page numbers. Unlicensed, Run is refused and pages carry the
	/// evaluation notice.
	/// </summary>
	public class SectionReportTests : IDisposable
	{
		internal static DataTable Orders(int count)
		{
			var table = new DataTable("Orders");
			table.Columns.Add("Region", typeof(string));
			table.Columns.Add("Customer", typeof(string));
			table.Columns.Add("Amount", typeof(decimal));
			for (int i = 0; i < count; i++)
				table.Rows.Add(i < count / 2 ? "East" : "West", "Customer " + i, 10m + i);
			return table;
		}

		private static Section Section(SectionReport report, SectionType type)
		{
			return report.Sections.Cast<Section>().First(section => section.Type == type);
		}

		internal static SectionReport MakeReport()
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			report.Sections.InsertPageHF();
			report.Sections.InsertGroupHF();
			Section(report, SectionType.PageHeader).Controls.Add(new Label { Name = "Title", Text = "Orders by region", Location = new PointF(0, 0), Size = new SizeF(3, 0.2f) });
			var group = (GroupHeader)Section(report, SectionType.GroupHeader);
			group.DataField = "Region";
			group.Controls.Add(new TextBox { Name = "RegionBox", DataField = "Region", Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
			var detail = Section(report, SectionType.Detail);
			detail.Height = 0.3f;
			detail.Controls.Add(new TextBox { Name = "CustomerBox", DataField = "Customer", Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
			detail.Controls.Add(new TextBox { Name = "AmountBox", DataField = "Amount", Location = new PointF(2.5f, 0), Size = new SizeF(1, 0.2f) });
			Section(report, SectionType.PageFooter).Controls.Add(new ReportInfo { Name = "PageInfo", FormatString = "Page {PageNumber} of {PageCount}", Location = new PointF(0, 0), Size = new SizeF(3, 0.2f) });
			return report;
		}

		private static string[] Texts(Page page)
		{
			return page.CanvasItems.OfType<DrawText2>().Select(item => item.Text).Where(text => !string.IsNullOrEmpty(text)).ToArray();
		}

		/// <summary>
		/// Without a licence key the engine refuses Run; the test starts behind that check. The
		/// text boxes use Arial: under Mono its metric twin Liberation Sans (fonts-liberation) must
		/// be installed, else libgdiplus measures taller lines than the engine's one-line box and
		/// the text is broken after each character.
		/// </summary>
		internal static void RunBehindLicenceCheck(SectionReport report)
		{
			using (var font = new Font("Arial", 10f))
				Assert.True(font.Name == "Arial" || font.Name == "Liberation Sans", "Arial or Liberation Sans is needed, found " + font.Name);
			typeof(SectionReport).GetMethod("RunImpl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, new object[] { false });
		}

		private static string SaveLayout(SectionReport report)
		{
			var text = new StringWriter();
			using (var writer = XmlWriter.Create(text))
				report.SaveLayout(writer);
			return text.ToString();
		}

		[Fact]
		public void ReportRunsOverDataWithGroupsAndPageNumbers()
		{
			var report = MakeReport();
			report.DataSource = Orders(60);
			Assert.Throws<LicenseException>(() => report.Run(false));
			RunBehindLicenceCheck(report);

			var pages = report.Document.Pages;
			Assert.Equal(3, pages.Count);
			var first = Texts(pages[0]);
			Assert.Equal(new[] { "East", "Customer 0", "10", "Customer 1", "11" }, first.Take(5));
			Assert.Contains("Orders by region", first);
			Assert.Contains("Page 1 of 3", first);
			var all = pages.Cast<Page>().SelectMany(Texts).ToArray();
			Assert.Equal(60, all.Count(text => text.StartsWith("Customer ")));
			Assert.True(Array.IndexOf(all, "West") > Array.IndexOf(all, "Customer 29"));
			Assert.True(Array.IndexOf(all, "West") < Array.IndexOf(all, "Customer 30"));
			Assert.Contains("Page 3 of 3", Texts(pages[2]));
			Assert.True(pages[0].IsEval);
		}

		[Fact]
		public void LayoutSavedAsRpxLoadsBackAndRuns()
		{
			string rpx = SaveLayout(MakeReport());

			var loaded = new SectionReport();
			ArrayList errors;
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)), out errors);
			Assert.Empty(errors);
			Assert.Equal(5, loaded.Sections.Count);
			Assert.Equal("Region", ((GroupHeader)Section(loaded, SectionType.GroupHeader)).DataField);
			var amount = (TextBox)Section(loaded, SectionType.Detail).Controls["AmountBox"];
			Assert.Equal("Amount", amount.DataField);
			Assert.Equal(2.5f, amount.Location.X, 3);

			loaded.DataSource = Orders(4);
			RunBehindLicenceCheck(loaded);
			Assert.Contains("Customer 3", Texts(loaded.Document.Pages[0]));
		}

		// Job: a parameter named after a token of the data source's query, added after the query made
		// its own (unsaved) parameter, is saved and loaded back; a parameter named as a text box is
		// refused with the engine's message.
		[Fact]
		public void LayoutWithParameterSavesAndLoadsBack()
		{
			var report = MakeReport();
			report.DataSource = new GrapeCity.QuaveRen.Data.OleDBDataSource { SQL = "SELECT * FROM Orders WHERE Region = '<%Region%>'" };
			Assert.True(report.Parameters["Region"].QueryCreated);
			report.Parameters.Add(new Parameter { Key = "Region", Type = Parameter.DataType.Boolean });
			string rpx = SaveLayout(report);

			var loaded = new SectionReport();
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)));
			Assert.Equal(Parameter.DataType.Boolean, loaded.Parameters.Cast<Parameter>().Single().Type);

			report.Parameters.Add(new Parameter { Key = "AmountBox" });
			Assert.Equal("DuplicateComponentNameException", Assert.Throws<Exception>(() => SaveLayout(report)).Message);
		}

		// Job: a C# report script's Detail_Format changes a text box (the engine's references give
		// the compiler warnings under Mono); a script that doesn't compile, or an unknown language,
		// is reported as a script error.
		[Fact]
		public void CSharpScriptChangesTextBoxAtRunTime()
		{
			var report = MakeReport();
			report.DataSource = Orders(2);
			report.ScriptLanguage = "C#";
			report.Script = "public void Detail_Format() { AmountBox.Text = \"Total: \" + AmountBox.Text; }";
			RunBehindLicenceCheck(report);
			Assert.Contains("Total: 10", Texts(report.Document.Pages[0]));

			report = MakeReport();
			report.Script = "public void Detail_Format() { undefinedName(); }";
			var error = Assert.Throws<TargetInvocationException>(() => RunBehindLicenceCheck(report));
			Assert.IsType<ReportScriptException>(error.InnerException);
			Assert.Throws<ReportScriptException>(() => report.ScriptLanguage = "Python");
		}

		// A sub total whose summary group names the group footer restarts with each group.
		[Fact]
		public void GroupFooterSubTotalRestartsForEachGroup()
		{
			var report = MakeReport();
			var footer = Section(report, SectionType.GroupFooter);
			footer.Controls.Add(new TextBox { Name = "RegionTotal", DataField = "Amount", SummaryType = SummaryType.SubTotal, SummaryFunc = SummaryFunc.Sum, SummaryGroup = footer.Name, Location = new PointF(2.5f, 0), Size = new SizeF(1, 0.2f) });
			report.DataSource = Orders(4);
			RunBehindLicenceCheck(report);
			var all = report.Document.Pages.Cast<Page>().SelectMany(Texts).ToArray();
			Assert.Contains("21", all);
			Assert.Contains("25", all);
		}

		// Job: a layout holding a custom control that has no type assigned yet is saved.
		[Fact]
		public void LayoutWithUntypedCustomControlSaves()
		{
			var report = MakeReport();
			Section(report, SectionType.Detail).Controls.Add(new CustomControl { Name = "Empty" });
			Assert.Contains("AR.CustomControl", SaveLayout(report));
		}

		// Job: a section made in code is inserted past the last index and is appended.
		[Fact]
		public void NewSectionInsertedPastTheEndIsAppended()
		{
			var report = MakeReport();
			var detail = new Detail { Name = "Extra" };
			report.Sections.Insert(report.Sections.Count + 1, detail);
			Assert.Same(detail, report.Sections[report.Sections.Count - 1]);
		}

		// Job: a cross-section line of weight 1.5 is saved where the decimal separator is a comma,
		// and loaded back.
		[Fact]
		public void LineWeightSavedUnderCommaCultureLoadsBack()
		{
			var report = MakeReport();
			Section(report, SectionType.GroupHeader).Controls.Add(new CrossSectionLine { Name = "Rule", LineWeight = 1.5f });
			var culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			string rpx;
			try { rpx = SaveLayout(report); }
			finally { Thread.CurrentThread.CurrentCulture = culture; }

			var loaded = new SectionReport();
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)));
			Assert.Equal(1.5f, ((CrossSectionLine)Section(loaded, SectionType.GroupHeader).Controls["Rule"]).LineWeight);
		}

		[Fact]
		public void BrokenLayoutsAreReported()
		{
			var report = new SectionReport();
			ArrayList errors;
			report.LoadLayout(XmlReader.Create(new StringReader("<QuaveRenLayout Version=\"3.1\" />")), out errors);
			Assert.Contains("Report does not contain sections", errors.Cast<string>());

			Assert.Throws<XmlException>(() => report.LoadLayout(XmlReader.Create(new StringReader("<QuaveRenLayout Version=\"3.1\"><Sections>"))));
			Assert.Throws<ReportException>(() => report.LoadLayout((XmlReader)null));
			Assert.Throws<ReportException>(() => report.SaveLayout((XmlWriter)null));
		}

		// Job: a report over a CSV file is run a second time (a preview, then a print).
		[Fact]
		public void CsvReportRunAgainGivesItsRowsAgain()
		{
			var file = Path.Combine(Path.GetTempPath(), "quaveren-orders-" + Guid.NewGuid().ToString("N") + ".csv");
			File.WriteAllText(file, "Region,Customer,Amount\r\nEast,Customer 0,10\r\nWest,Customer 1,11\r\n");
			try
			{
				var report = MakeReport();
				report.DataSource = new GrapeCity.QuaveRen.Data.CsvDataSource
				{
					ConnectionString = new GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString { Path = file, ColumnsSeparator = ",", RowsSeparator = "\r\n", HasHeaders = true }.ToString()
				};
				RunBehindLicenceCheck(report);
				Assert.Contains("Customer 1", Texts(report.Document.Pages[0]));
				RunBehindLicenceCheck(report);
				Assert.Contains("Customer 1", Texts(report.Document.Pages[0]));
			}
			finally
			{
				File.Delete(file);
			}
		}

		// Job: a field is added to a container without a name.
		[Fact]
		public void FieldAddedToAContainerWithoutANameIsSited()
		{
			IComponent field = new GrapeCity.QuaveRen.Data.Field();
			using (var container = new Container())
			{
				container.Add(field);
				Assert.Same(container, field.Site.Container);
			}
		}

		// Job: a rich text box's text is searched with case matching, and for a whole word.
		[Fact]
		public void RichTextFindWithMatchCaseFindsTextInsideAWord()
		{
			var box = new RichTextBox { Text = "abcd ab" };
			Assert.Equal(0, box.Find("ab", 0, RichTextBox.FindOptions.MatchCase));
			Assert.Equal(5, box.Find("ab", 0, RichTextBox.FindOptions.WholeWord));
		}

		// Job: rich text whose Unicode characters carry no ANSI fallback (\uc0) is shown in a box.
		[Fact]
		public void RichTextWithoutUnicodeFallbackKeepsTheTextAfterIt()
		{
			var box = new RichTextBox { RTF = @"{\rtf1\ansi\uc0\u1055 abc}" };
			Assert.Contains("\u041Fabc", box.Text);
		}

		// Job: an empty rich text box is searched, and a whole word is searched before a line end.
		[Fact]
		public void RichTextFindInAnEmptyBoxAndBeforeALineEnd()
		{
			Assert.Equal(-1, new RichTextBox().Find("ab", 0, RichTextBox.FindOptions.None));
			var box = new RichTextBox { Text = "ab\ncd" };
			Assert.Equal(0, box.Find("ab", 0, RichTextBox.FindOptions.WholeWord));
		}

		// Job: rich text with a backslash before a line break (a paragraph mark) is shown in a box.
		[Fact]
		public void RichTextBackslashLineBreakEndsTheParagraph()
		{
			var box = new RichTextBox { RTF = "{\\rtf1\\ansi ab\\\ncd}" };
			Assert.DoesNotContain("abcd", box.Text);
		}

		// Job: a CSV report's report footer shows a column that the detail does not show.
		[Fact]
		public void CsvReportFooterShowsAColumnOfTheLastRow()
		{
			var file = Path.Combine(Path.GetTempPath(), "quaveren-orders-" + Guid.NewGuid().ToString("N") + ".csv");
			File.WriteAllText(file, "Region,Customer,Amount,Note\r\nEast,Customer 0,10,first\r\nWest,Customer 1,11,last\r\n");
			try
			{
				var report = MakeReport();
				report.Sections.InsertReportHF();
				Section(report, SectionType.ReportFooter).Controls.Add(new TextBox { Name = "NoteBox", DataField = "Note", Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
				report.DataSource = new GrapeCity.QuaveRen.Data.CsvDataSource
				{
					ConnectionString = new GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString { Path = file, ColumnsSeparator = ",", RowsSeparator = "\r\n", HasHeaders = true }.ToString()
				};
				RunBehindLicenceCheck(report);
				Assert.Contains("last", report.Document.Pages.Cast<Page>().SelectMany(Texts));
			}
			finally
			{
				File.Delete(file);
			}
		}

		// Job: a report is run over a CSV file that has its header line but no rows yet.
		[Fact]
		public void CsvReportWithoutRowsPrintsNoDetail()
		{
			var file = Path.Combine(Path.GetTempPath(), "quaveren-orders-" + Guid.NewGuid().ToString("N") + ".csv");
			File.WriteAllText(file, "Region,Customer,Amount\r\n");
			try
			{
				var report = MakeReport();
				Section(report, SectionType.Detail).Controls.Add(new Label { Name = "RowLabel", Text = "Row", Location = new PointF(4, 0), Size = new SizeF(1, 0.2f) });
				report.DataSource = new GrapeCity.QuaveRen.Data.CsvDataSource
				{
					ConnectionString = new GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString { Path = file, ColumnsSeparator = ",", RowsSeparator = "\r\n", HasHeaders = true }.ToString()
				};
				RunBehindLicenceCheck(report);
				Assert.DoesNotContain("Row", report.Document.Pages.Cast<Page>().SelectMany(Texts));
			}
			finally
			{
				File.Delete(file);
			}
		}

		// Job: a layout with an Int32 calculated field is saved, loaded back, and the field renamed.
		[Fact]
		public void Int32CalculatedFieldLoadsBackAndCanBeRenamed()
		{
			var report = MakeReport();
			report.CalculatedFields.Add(new GrapeCity.QuaveRen.Data.Field { Name = "Quantity", FieldType = GrapeCity.QuaveRen.Data.FieldTypeEnum.Int32, DefaultValue = "7" });
			string rpx = SaveLayout(report);

			var loaded = new SectionReport();
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)));
			Assert.Equal(GrapeCity.QuaveRen.Data.FieldTypeEnum.Int32, loaded.CalculatedFields["Quantity"].FieldType);
			loaded.CalculatedFields["Quantity"].Name = "Count";
			Assert.NotNull(loaded.CalculatedFields["Count"]);
		}

		// Job: a report with a calculated field is run, then the field is renamed.
		[Fact]
		public void CalculatedFieldRenamedAfterARunIsFoundByItsNewName()
		{
			var report = MakeReport();
			report.DataSource = Orders(4);
			report.CalculatedFields.Add(new GrapeCity.QuaveRen.Data.Field { Name = "Quantity", DefaultValue = "7" });
			RunBehindLicenceCheck(report);
			report.CalculatedFields["Quantity"].Name = "Count";
			Assert.NotNull(report.CalculatedFields["Count"]);
		}

		/// <summary>
		/// Under Mono, GDI+ fonts and brushes the runs left to the finalizer crash the test host
		/// when they are finalized while the test domain unloads; they are finalized here instead.
		/// </summary>
		public void Dispose()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		// Job: a text box with an output format shows a true/false value.
		[Fact]
		public void TextBoxWithAFormatShowsABooleanValue()
		{
			var box = new TextBox { OutputFormat = "{0}" };
			box.Value = true;
			Assert.Equal("True", box.Text);
		}

		// Job: a layout with a page header, a detail and a page footer is loaded into a report that
		// holds only a page header and footer.
		[Fact]
		public void LayoutLoadedIntoAReportWithoutADetailPutsTheDetailBetweenHeaderAndFooter()
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			report.Sections.InsertPageHF();
			Section(report, SectionType.Detail).Controls.Add(new TextBox { Name = "CustomerBox", DataField = "Customer", Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
			string rpx = SaveLayout(report);

			var loaded = new SectionReport();
			loaded.Sections.InsertPageHF();
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)));
			Assert.Equal(new[] { "PageHeader", "Detail", "PageFooter" }, loaded.Sections.Cast<Section>().Select(section => section.Type.ToString()));
			Assert.NotNull(Section(loaded, SectionType.Detail).Controls["CustomerBox"]);
		}

		// Job: a section with a white background is saved and loaded back.
		[Fact]
		public void WhiteSectionBackgroundLoadsBack()
		{
			var report = MakeReport();
			Section(report, SectionType.Detail).BackColor = Color.White;
			string rpx = SaveLayout(report);

			var loaded = new SectionReport();
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)));
			Assert.Equal(Color.White.ToArgb(), Section(loaded, SectionType.Detail).BackColor.ToArgb());
		}

		// Job: a layout is saved to a file name relative to the working directory.
		[Fact]
		public void LayoutSavedToARelativeFileName()
		{
			var report = MakeReport();
			string file = "SectionReportTests-" + Guid.NewGuid().ToString("N") + ".rpx";
			try
			{
#pragma warning disable 618
				report.SaveLayout(file);
#pragma warning restore 618
				Assert.True(File.Exists(file));
				Assert.Equal(new Uri(Path.GetFullPath(file)), report.ResourceLocator.BaseUri);
			}
			finally
			{
				File.Delete(file);
			}
		}

		// Job: a layout of an older version with a comment after a control of a section is loaded.
		[Fact]
		public void OldLayoutWithACommentAmongControlsLoads()
		{
			string rpx = SaveLayout(MakeReport()).Replace("Version=\"3.3\"", "Version=\"3\"");
			int control = rpx.IndexOf("<Control ");
			int end = rpx.IndexOf("/>", control) + 2;
			rpx = rpx.Insert(end, "<!-- note -->");

			var loaded = new SectionReport();
			loaded.LoadLayout(XmlReader.Create(new StringReader(rpx)));
			Assert.NotNull(Section(loaded, SectionType.PageHeader).Controls["Title"]);
		}

		// A report whose group headers, outermost first, show their group's total, so each
		// header's page is held back until its group ends; the number of pages in the document at
		// the start of each page is listed.
		private static SectionReport HeaderTotalsReport(Func<int, string>[] groups, List<int> pagesAtPageStart)
		{
			var table = new DataTable("Orders");
			for (int g = 0; g < groups.Length; g++)
				table.Columns.Add("Group" + g, typeof(string));
			table.Columns.Add("Amount", typeof(decimal));
			for (int i = 0; i < 200; i++)
				table.Rows.Add(groups.Select(group => (object)group(i)).Concat(new object[] { 10m + i }).ToArray());
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			for (int g = 0; g < groups.Length; g++)
				report.Sections.InsertGroupHF();
			var headers = report.Sections.OfType<GroupHeader>().ToArray();
			for (int g = 0; g < groups.Length; g++)
			{
				headers[g].DataField = "Group" + g;
				headers[g].Controls.Add(new TextBox { Name = "Total" + g, DataField = "Amount", SummaryType = SummaryType.SubTotal, SummaryFunc = SummaryFunc.Sum, SummaryGroup = headers[g].Name, Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
			}
			var detail = Section(report, SectionType.Detail);
			detail.Height = 0.3f;
			detail.Controls.Add(new TextBox { Name = "AmountBox", DataField = "Amount", Location = new PointF(0, 0), Size = new SizeF(1, 0.2f) });
			report.DataSource = table;
			report.PageStart += (sender, e) => pagesAtPageStart.Add(report.Document.Pages.Count);
			return report;
		}

		// An inner group that starts on the second page and ends on the third, while the first
		// page still waits for its region to end: once the region ends, the pages up to the next
		// region's header page join the document before the report ends.
		[Fact]
		public void PageWhoseGroupEndedBehindAHeldPageFollowsItIntoTheDocument()
		{
			var pagesAtPageStart = new List<int>();
			var report = HeaderTotalsReport(new Func<int, string>[] { i => i < 100 ? "East" : "West", i => "Band " + i / 40 }, pagesAtPageStart);
			RunBehindLicenceCheck(report);
			var pages = report.Document.Pages.Cast<Page>().ToList();
			int westPage = pages.FindIndex(page => Texts(page).Contains("110"));
			Assert.True(westPage > 1, westPage.ToString());
			Assert.Equal(westPage, pagesAtPageStart.Last());
		}

		// Groups that start and end on one page hold no page back once they end.
		[Fact]
		public void PageWhoseGroupsEndOnItJoinsTheDocumentWhileTheReportRuns()
		{
			var pagesAtPageStart = new List<int>();
			var report = HeaderTotalsReport(new Func<int, string>[] { i => "Band " + i / 10 }, pagesAtPageStart);
			RunBehindLicenceCheck(report);
			Assert.True(pagesAtPageStart.Last() >= report.Document.Pages.Count - 2, string.Join(" ", pagesAtPageStart) + " of " + report.Document.Pages.Count);
		}
	}
}
