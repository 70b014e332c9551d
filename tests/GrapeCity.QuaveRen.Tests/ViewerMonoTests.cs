using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	using Color = System.Drawing.Color;
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
	using Point = System.Drawing.Point;
	using Size = System.Drawing.Size;

	/// <summary>
	/// The Windows viewer's page view under Mono: the report pane the Viewer makes behind its licence check,
	/// in a form, with scroll bars; and a page report's page drawn as the single page view draws it.
	/// </summary>
	public class ViewerMonoTests
	{
		private static void Pump(Func<bool> done)
		{
			for (var i = 0; i < 200 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(25);
			}
		}

		private static int DarkPixels(Bitmap bitmap, Rectangle area)
		{
			var dark = 0;
			for (var y = area.Top; y < area.Bottom; y++)
				for (var x = area.Left; x < area.Right; x++)
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
						dark++;
			return dark;
		}

		[Fact]
		public void SectionReportPagesDrawWithScrollBarsAtFullAndOneAndAHalfZoom()
		{
			// Drawing reads the desktop's font smoothing from the registry (see SectionPageTests).
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Dispose();
			var asm = typeof(SectionDocument).Assembly;
			using (var rdf = ViewerTests.SavedDocument("Page one", "Page two", "Page three"))
			using (var form = new Form { ClientSize = new Size(900, 700) })
			{
				var viewerModel = new ViewerModel();
				var context = (IApplicationContext)asm.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true)
					.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
				var viewer = new ViewerViewModel(context, viewerModel);
				var pane = (Control)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Viewer.Win.Views.ReportPaneView", true),
					context, viewer.PrimaryReportPane, null);
				pane.Dock = DockStyle.Fill;
				form.Controls.Add(pane);
				var view = pane.Controls.Cast<Control>().Single(c => c.GetType().Name == "SinglePageView");
				form.Show();
				viewer.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
				Pump(() => viewerModel.Report.LoadState == LoadState.Completed && viewerModel.Document.PageCount == 3);

				foreach (var zoom in new[] { "100%", "150%" })
				{
					viewer.Toolbar.ZoomValue = zoom;
					Pump(() => false);
					Assert.True(form.IsHandleCreated && view.IsHandleCreated, "the viewer's window at " + zoom);
					Assert.True((bool)view.GetType().GetProperty("IsVerticalScrollVisible").GetValue(view), "vertical scroll bar at " + zoom);
					using (var bitmap = new Bitmap(view.Width, view.Height))
					{
						view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
						Assert.True(DarkPixels(bitmap, new Rectangle(0, 0, 600, 400)) > 200, "the first page's text at " + zoom);
					}
				}
				Assert.True((bool)view.GetType().GetProperty("IsHorizontalScrollVisible").GetValue(view));
				Assert.Empty(viewerModel.Errors);
			}
		}

		// A sales report over CSV data: a table of three 2-inch columns on a letter page with 1-inch margins.
		private const string SalesRdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <DataSources><DataSource Name=""Sales""><ConnectionProperties><DataProvider>CSV</DataProvider>
    <ConnectString>Path=sales.csv;Locale=en-US;TextQualifier="";ColumnsSeparator=,;RowsSeparator=&#xD;&#xA;;HasHeaders=True;Columns=Region,Product,Total</ConnectString>
  </ConnectionProperties></DataSource></DataSources>
  <DataSets><DataSet Name=""SalesLines""><Query><DataSourceName>Sales</DataSourceName></Query>
    <Fields><Field Name=""Region""><DataField>Region</DataField></Field><Field Name=""Product""><DataField>Product</DataField></Field><Field Name=""Total""><DataField>Total</DataField></Field></Fields>
  </DataSet></DataSets>
  <Body><ReportItems>
    <Table Name=""SalesTable""><DataSetName>SalesLines</DataSetName><Width>6in</Width>
      <TableColumns><TableColumn><Width>2in</Width></TableColumn><TableColumn><Width>2in</Width></TableColumn><TableColumn><Width>2in</Width></TableColumn></TableColumns>
      <Details><TableRows><TableRow><Height>0.4in</Height><TableCells>
        <TableCell><ReportItems><Textbox Name=""RegionBox""><Value>=Fields!Region.Value</Value><Style><FontSize>20pt</FontSize></Style></Textbox></ReportItems></TableCell>
        <TableCell><ReportItems><Textbox Name=""ProductBox""><Value>=Fields!Product.Value</Value><Style><FontSize>20pt</FontSize></Style></Textbox></ReportItems></TableCell>
        <TableCell><ReportItems><Textbox Name=""TotalBox""><Value>=Fields!Total.Value</Value><Style><FontSize>20pt</FontSize></Style></Textbox></ReportItems></TableCell>
      </TableCells></TableRow></TableRows></Details>
    </Table>
  </ReportItems><Height>2in</Height></Body>
  <Width>6.5in</Width><PageWidth>8.5in</PageWidth><PageHeight>11in</PageHeight>
  <LeftMargin>1in</LeftMargin><RightMargin>1in</RightMargin><TopMargin>1in</TopMargin><BottomMargin>1in</BottomMargin>
</Report>";

		[Fact]
		public void PageReportsPageDrawnByTheViewerHoldsEveryColumnInPlace()
		{
			var dir = Path.Combine(Path.GetTempPath(), "viewer-sales-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "sales.csv"), "Region,Product,Total\r\nNorth,Tea,WWWWW\r\nSouth,Coffee,WWWWW\r\n");
			File.WriteAllText(Path.Combine(dir, "Sales.rdlx"), SalesRdlx);
			using (var pageReport = new PageReport(new FileInfo(Path.Combine(dir, "Sales.rdlx"))))
			using (var bitmap = new Bitmap(1000, 1200))
			{
				pageReport.ConfigurationProvider = new PageReportRunTests.HostConfiguration();
				var document = (DocumentModel)ViewerTests.ShowOnScreen(pageReport.Document);
				var rendererType = document.GetType().GetCustomAttributes(typeof(DocumentRendererAttribute), true)
					.OfType<DocumentRendererAttribute>().Single().RendererType;
				var page = ((IDocumentRendererFactory)Activator.CreateInstance(rendererType)).Create(null, document).RenderPage(0);

				// SinglePageView.OnPaint: the page placed at (60, 40) in the view at zoom 1, clipped to the page.
				bitmap.SetResolution(96, 96);
				var pageArea = new Rectangle(60, 40, 816, 1056);
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					graphics.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, pageArea.X, pageArea.Y);
					graphics.SetClip(new Rectangle(Point.Empty, pageArea.Size));
					((IGraphicsRenderer)page).Render(graphics);
				}
				// The third column (5 to 7 inches across, the rows from 1 inch down) holds its values; nothing lies left of the margin.
				Assert.True(DarkPixels(bitmap, new Rectangle(pageArea.X + 5 * 96, pageArea.Y + 96, 2 * 96, 77)) > 300, "the third column's values");
				Assert.Equal(0, DarkPixels(bitmap, new Rectangle(pageArea.X, pageArea.Y, 90, 300)));
			}
		}

		/// <summary>The thumb bar under a scrolled panel (the designer ribbon's): its thumb dragged past the bar's right end scrolls the panel to its end.</summary>
		[Fact]
		public void ThumbBarDraggedPastItsEndScrollsThePanelToItsEnd()
		{
			using (var form = new Form { ClientSize = new Size(400, 300) })
			{
				var panel = new Panel { AutoScroll = true, Size = new Size(200, 100) };
				panel.Controls.Add(new Panel { Size = new Size(795, 50) });
				var bar = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalScrollbar();
				form.Controls.Add(panel);
				form.Controls.Add(bar);
				form.Show();
				bar.SetScrolledControl(panel);

				// The thumb (50 of the bar's 200 pixels) pressed at its left edge and dragged to x 1000.
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				bar.GetType().GetField("_moThumbDown", flags).SetValue(bar, true);
				bar.GetType().GetMethod("MoveThumb", flags).Invoke(bar, new object[] { 1000 });
				Assert.Equal(panel.DisplayRectangle.Width - panel.ClientSize.Width, -panel.AutoScrollPosition.X);
			}
		}
	}
}
