using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The page report run: PageReport loads the layout, PageDocument.Render runs ReportProcessor (data, render items) and
	// hands the report to a rendering extension, which lays it out into pages with the engine's layout engine.
	public class PageReportRunTests
	{
		internal const string Rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <DataSources><DataSource Name=""Orders""><ConnectionProperties><DataProvider>CSV</DataProvider>
    <ConnectString>Path=orders.csv;Locale=en-US;TextQualifier="";ColumnsSeparator=,;RowsSeparator=&#xD;&#xA;;HasHeaders=True;Columns=Customer,Amount(Float)</ConnectString>
  </ConnectionProperties></DataSource></DataSources>
  <DataSets><DataSet Name=""OrderLines""><Query><DataSourceName>Orders</DataSourceName></Query>
    <Fields><Field Name=""Customer""><DataField>Customer</DataField></Field><Field Name=""Amount""><DataField>Amount</DataField></Field></Fields>
  </DataSet></DataSets>
  <Body><ReportItems>
    <Table Name=""OrdersTable""><DataSetName>OrderLines</DataSetName><Width>4in</Width>
      <TableColumns><TableColumn><Width>2in</Width></TableColumn><TableColumn><Width>2in</Width></TableColumn></TableColumns>
      <TableGroups><TableGroup>
        <Grouping Name=""ByCustomer""><GroupExpressions><GroupExpression>=Fields!Customer.Value</GroupExpression></GroupExpressions><PageBreakAtEnd>true</PageBreakAtEnd></Grouping>
        <Header><TableRows><TableRow><Height>0.25in</Height><TableCells>
          <TableCell><ReportItems><Textbox Name=""CustomerBox""><Value>=Fields!Customer.Value</Value></Textbox></ReportItems></TableCell>
          <TableCell><ReportItems><Textbox Name=""SumBox""><Value>=Sum(Fields!Amount.Value)</Value></Textbox></ReportItems></TableCell>
        </TableCells></TableRow></TableRows></Header>
      </TableGroup></TableGroups>
      <Details><TableRows><TableRow><Height>0.25in</Height><TableCells>
        <TableCell><ReportItems><Textbox Name=""LineBox""><Value>=""Line""</Value></Textbox></ReportItems></TableCell>
        <TableCell><ReportItems><Textbox Name=""AmountBox""><Value>=Fields!Amount.Value * 2</Value></Textbox></ReportItems></TableCell>
      </TableCells></TableRow></TableRows></Details>
    </Table>
  </ReportItems><Height>2in</Height></Body>
  <Width>6.5in</Width>
</Report>";

		internal sealed class MemoryLocator : ResourceLocator
		{
			public override Resource GetResource(ResourceInfo resourceInfo) =>
				new Resource(resourceInfo.Name == "orders.csv" ? new MemoryStream(Encoding.UTF8.GetBytes("Customer,Amount\r\nAlice,10\r\nBob,25\r\nBob,5\r\n")) : null, null);
		}

		// The host's configuration (no sections: the engine's defaults, CSV among the data providers). The default provider
		// can't be used under Mono: its FileIOPermission(access, AccessControlActions, path) throws NotImplementedException.
		internal sealed class HostConfiguration : Configuration.IConfigurationProvider
		{
			public string Content => string.Empty;
		}

		// A rendering extension as a host writes one: lays the report out into pages and reads each text item's text.
		private sealed class PageTextExtension : IRenderingExtension
		{
			public readonly List<List<string>> Pages = new List<List<string>>();
			public string EvaluationMessage;

			public void Render(IReport report, StreamProvider streams) => Render(report, streams, null);

			public void Render(IReport report, StreamProvider streams, System.Collections.Specialized.NameValueCollection settings)
			{
				using (var metrics = new TextMetricsProvider())
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(report, metrics, PageReportModel.TargetDeviceKind.Paper, InteractivityType.None))
				{
					EvaluationMessage = layout.EvaluationMessage;
					foreach (var page in layout.Pages)
					{
						var texts = new List<string>();
						Collect(page.BodyArea, texts);
						Pages.Add(texts);
					}
				}
			}

			private static void Collect(ILayoutArea area, List<string> texts)
			{
				if (area.ContentRange?.Owner is ITextBox box)
				{
					var writer = new StringWriter();
					RenderersFactory.Instance.GetRenderer<ITextRenderer>(box).Render(writer, box);
					texts.Add(writer.ToString());
				}
				foreach (var child in area.Children.OrderBy(c => c.Top))
					Collect(child, texts);
			}
		}

		[Fact]
		public void PageReportTableRunsToPagesWithItsTextAndGroupPageBreaks()
		{
			using (var report = new PageReport(new StringReader(Rdlx)))
			{
				report.ConfigurationProvider = new HostConfiguration();
				report.ResourceLocator = new MemoryLocator();
				var pages = new PageTextExtension();
				// Unlicensed, Render is refused; the run starts behind that check, with the step Render takes next.
				Assert.Throws<LicenseException>(() => report.Document.Render(pages, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				pages.Render(run, new MemoryStreamProvider());

				Assert.False(string.IsNullOrEmpty(pages.EvaluationMessage)); // unlicensed: the pages carry the evaluation notice
				Assert.Equal(2, pages.Pages.Count);
				Assert.Equal(new[] { "Alice", "10", "Line", "20" }, pages.Pages[0]);
				Assert.Equal(new[] { "Bob", "30", "Line", "50", "Line", "10" }, pages.Pages[1]);
			}
		}
			private const string OneTextRdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems><Textbox Name=""Title""><Value>=""Page image""</Value><Top>0.5in</Top><Left>0.5in</Left><Height>0.5in</Height><Width>3in</Width>
    <Style><FontSize>24pt</FontSize></Style></Textbox></ReportItems><Height>2in</Height></Body>
  <Width>4in</Width><PageWidth>4in</PageWidth><PageHeight>2in</PageHeight>
  <LeftMargin>0in</LeftMargin><RightMargin>0in</RightMargin><TopMargin>0in</TopMargin><BottomMargin>0in</BottomMargin>
</Report>";

		[Fact]
		public void ReportCombinerPlacesFileReportsAsSubreports()
		{
			// Reports opened by file name get the engine's default configuration provider when the combiner
			// sets its resource locator; each becomes a subreport keyed by its path, a page break before the second.
			var rdlx = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "Orders.rdlx");
			var combiner = new ReportsCore.Tools.ReportCombiner();
			combiner.AddReport(new PageReport(new FileInfo(rdlx)));
			combiner.AddReport(new PageReport(new FileInfo(rdlx)), new ReportsCore.Tools.LocationOptions { PageBreakBefore = true });
			var items = combiner.BuildReport().Report.Body.ReportItems;
			var subreports = items.OfType<PageReportModel.Subreport>().ToList();
			Assert.Equal(2, subreports.Count);
			Assert.All(subreports, s => Assert.Equal(new FileInfo(rdlx).FullName, s.ReportName));
			Assert.Equal(3, items.Count);
		}

		[Fact]
		public void ImageExportWritesEachPageAsAPngWithItsText()
		{
			using (var report = new PageReport(new StringReader(OneTextRdlx)))
			{
				report.ConfigurationProvider = new HostConfiguration();
				var export = new Export.Image.Page.ImageRenderingExtension();
				Assert.Throws<LicenseException>(() => report.Document.Render(export, new MemoryStreamProvider()));
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var streams = new MemoryStreamProvider();
				export.Render(run, streams, new System.Collections.Specialized.NameValueCollection { { "ImageType", "PNG" } });

				var page = Assert.Single(streams.GetSecondaryStreams());
				using (var image = new System.Drawing.Bitmap(page.OpenStream()))
				{
					Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
					Assert.Equal(new System.Drawing.Size(800, 400), image.Size); // 4 x 2 in at the export's default 200 dpi
					var dark = 0;
					for (var y = 100; y < 200; y++)
						for (var x = 100; x < 700; x++)
							if (image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).GetBrightness() < 0.5f)
								dark++;
					Assert.True(dark > 100, "the title's text is drawn in its box: " + dark);
				}
				// A page range that ends before it starts is refused by the settings check.
				var error = Assert.Throws<System.ArgumentException>(() => export.Render(run, streams, new System.Collections.Specialized.NameValueCollection { { "StartPage", "3" }, { "EndPage", "2" } }));
				Assert.Equal("LastPageLessStartPage", error.Message);
			}
		}

		// The device an area is drawn on alone gives the area's size as its page, with no margins.
		[Fact]
		public void ItemRendererDeviceGivesTheAreaSizeAsItsPage()
		{
			var type = typeof(ItemRenderer).GetNestedType("TargetDevice", BindingFlags.NonPublic);
			var device = (ITargetDevice)System.Activator.CreateInstance(type, new System.Drawing.SizeF(300, 200), PageReportModel.TargetDeviceKind.Paper);
			var page = (SupportedPageInfo)device[Features.RightToLeftLayout].Descriptor;
			Assert.Equal(new[] { 300, 200, 0, 0 }, new[] { page.Width, page.Height, page.RightMargin, page.BottomMargin });
		}

		// A combined report asks each report's own locator for a resource that is none of its reports: a report
		// without a locator is passed over, and a resource no locator has comes back empty.
		[Fact]
		public void ReportCombinerLocatorPassesOverAReportWithoutLocator()
		{
			var combiner = new ReportsCore.Tools.ReportCombiner();
			combiner.AddReport(new PageReport(new StringReader(OneTextRdlx)) { ResourceLocator = null });
			combiner.AddReport(new PageReport(new StringReader(Rdlx)) { ResourceLocator = new MemoryLocator() });
			var locator = combiner.BuildReport().ResourceLocator;
			Assert.NotNull(locator.GetResource(new ResourceInfo("orders.csv", ResourceType.Csv)).Value);
			Assert.Null(locator.GetResource(new ResourceInfo("logo.png", ResourceType.Image)).Value);
		}

		// A tablix row whose first cell spans both columns (the second cell has no contents) and can shrink.
		[Fact]
		public void TablixRowWithAMergedCellRunsToItsPage()
		{
			var start = Rdlx.IndexOf("<Table ");
			var rdlx = Rdlx.Remove(start, Rdlx.IndexOf("</Table>") + "</Table>".Length - start).Insert(start,
				@"<Tablix Name=""Merged""><DataSetName>OrderLines</DataSetName><Width>4in</Width><Height>0.25in</Height>
  <TablixBody><TablixColumns><TablixColumn><Width>2in</Width></TablixColumn><TablixColumn><Width>2in</Width></TablixColumn></TablixColumns>
    <TablixRows><TablixRow><Height>0.25in</Height><TablixCells>
      <TablixCell><CellContents><Textbox Name=""WideBox""><Value>=Fields!Customer.Value</Value><CanShrink>true</CanShrink></Textbox><ColSpan>2</ColSpan></CellContents></TablixCell>
      <TablixCell /></TablixCells></TablixRow></TablixRows></TablixBody>
  <TablixColumnHierarchy><TablixMembers><TablixMember /><TablixMember /></TablixMembers></TablixColumnHierarchy>
  <TablixRowHierarchy><TablixMembers><TablixMember><Group Name=""Details"" /></TablixMember></TablixMembers></TablixRowHierarchy>
</Tablix>");
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new HostConfiguration();
				report.ResourceLocator = new MemoryLocator();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var pages = new PageTextExtension();
				pages.Render(run, new MemoryStreamProvider());
				Assert.Equal(new[] { "Alice", "Bob", "Bob" }, Assert.Single(pages.Pages));
			}
		}

		// A class instance declared as "Notes" is reached in another case, as report expressions ignore case.
		[Fact]
		public void CodeClassInstanceIsFoundWhateverItsCase()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Classes><Class><ClassName>System.Text.StringBuilder</ClassName><InstanceName>Notes</InstanceName></Class></Classes>
  <Body><ReportItems><Textbox Name=""Capacity""><Value>=Code.notes.Capacity</Value><Height>0.25in</Height><Width>2in</Width></Textbox></ReportItems><Height>1in</Height></Body>
  <Width>4in</Width>
</Report>";
			using (var report = new PageReport(new StringReader(rdlx)))
			{
				report.ConfigurationProvider = new HostConfiguration();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var pages = new PageTextExtension();
				pages.Render(run, new MemoryStreamProvider());
				Assert.Equal(new[] { "16" }, Assert.Single(pages.Pages));
			}
		}

		// An embedded image is asked of the default locator with no report to take it from: no stream comes back.
		[Fact]
		public void DefaultLocatorGivesNoEmbeddedImageWithoutAReport()
		{
			Assert.Null(new DefaultResourceLocator().GetResource(new ResourceInfo("embeddedimage:logo", ResourceType.Image)).Value);
		}

		// A table whose name holds "repeat" never asked for filler rows: its group page breaks are kept.
		[Fact]
		public void TableNamedWithRepeatKeepsItsGroupPageBreaks()
		{
			using (var report = new PageReport(new StringReader(Rdlx.Replace("Name=\"OrdersTable\"", "Name=\"repeatOrders\""))))
			{
				report.ConfigurationProvider = new HostConfiguration();
				report.ResourceLocator = new MemoryLocator();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				var pages = new PageTextExtension();
				pages.Render(run, new MemoryStreamProvider());
				Assert.Equal(2, pages.Pages.Count);
				Assert.Equal(new[] { "Alice", "10", "Line", "20" }, pages.Pages[0]);
			}
		}

		// A can-shrink text box turned upright (Angle 90) keeps the height its text runs along, not its width.
		[Fact]
		public void UprightTextBoxThatCanShrinkKeepsTheLengthOfItsText()
		{
			var start = Rdlx.IndexOf("<Table ");
			var rdlx = Rdlx.Remove(start, Rdlx.IndexOf("</Table>") + "</Table>".Length - start).Insert(start,
				@"<Textbox Name=""Upright""><Value>Quarterly sales</Value><CanShrink>true</CanShrink><Top>0in</Top><Left>0in</Left><Width>0.3in</Width><Height>2in</Height>
  <Style><dd:Angle xmlns:dd=""http://schemas.datadynamics.com/reporting/2005/02/reportdefinition"">90</dd:Angle></Style></Textbox>");
			using (var report = new PageReport(new StringReader(rdlx)))
			using (var metrics = new TextMetricsProvider())
			{
				report.ConfigurationProvider = new HostConfiguration();
				report.ResourceLocator = new MemoryLocator();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(run, metrics, PageReportModel.TargetDeviceKind.Paper, InteractivityType.None))
				{
					var box = Assert.Single(layout.Pages.Single().BodyArea.Children.Cast<ILayoutArea>());
					Assert.True(box.Height > 2 * box.Width, box.Width + " x " + box.Height);
				}
			}
		}

		// A border style given by an expression gets the old names mapped as a constant one does: "dot" reads "Dotted".
		[Fact]
		public void BorderStyleExpressionMapsOldStyleNames()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems><Textbox Name=""Boxed""><Value>Boxed</Value><Height>0.25in</Height><Width>2in</Width>
    <Style><BorderStyle><Default>=LCase(""DOT"")</Default></BorderStyle></Style></Textbox></ReportItems><Height>1in</Height></Body>
  <Width>4in</Width>
</Report>";
			using (var report = new PageReport(new StringReader(rdlx)))
			using (var metrics = new TextMetricsProvider())
			{
				report.ConfigurationProvider = new HostConfiguration();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(run, metrics, PageReportModel.TargetDeviceKind.Paper, InteractivityType.None))
				{
					var box = (ITextBox)layout.Pages.Single().BodyArea.Children.Cast<ILayoutArea>().Single().ContentRange.Owner;
					Assert.Equal("Dotted", box.Style.DefaultBorderStyle);
				}
			}
		}

		// A toggle clicked on a copy of the toggle states, as one render takes it, leaves the original's toggle as it was.
		[Fact]
		public void ToggleOnACopiedToggleStateLeavesTheOriginalAlone()
		{
			var key = new Rendering.Components.ReportItemKey(1, "Details", "Report");
			var states = new Rendering.Components.InteractiveToggleState();
			states.SetInitialState(key);
			states.Clone().Toggle(key);
			Assert.False(states.IsToggleStateChanged(key));
		}

		// A PNG whose pHYs chunk gives the pixels' aspect ratio only (unit 0) is measured at the default 96 dpi.
		[Fact]
		public void PngWithAnAspectRatioOnlyResolutionIsMeasuredAtTheDefaultResolution()
		{
			var png = new byte[]
			{
				0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A,
				0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 96, 0, 0, 0, 48, 8, 2, 0, 0, 0, 0, 0, 0, 0,
				0, 0, 0, 9, (byte)'p', (byte)'H', (byte)'Y', (byte)'s', 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0,
				0, 0, 0, 0, (byte)'I', (byte)'E', (byte)'N', (byte)'D', 0, 0, 0, 0,
			};
			Assert.Equal(new System.Drawing.SizeF(1440, 720), Rendering.Image.ImageHelper.GetDimensions(new MemoryStream(png)));
		}
	}
}
