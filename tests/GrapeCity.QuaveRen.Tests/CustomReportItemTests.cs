using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// A custom report item through the extension API: the host's configuration registers the item type for the report's
	// CustomReportItem type name, the engine creates and initializes it, lays it out on a page and draws it with the
	// renderer the item hands out.
	public class CustomReportItemTests
	{
		public sealed class StampItem : ICustomReportItem, IReportItemRenderersFactory, IGraphicsRenderer
		{
			private IPropertyBag _properties;
			private T Get<T>(string name) => _properties?.GetValue(name) is T value ? value : default(T);
			public void Initialize(IDataScope dataContext, IPropertyBag properties) => _properties = properties;
			public string Name => Get<string>("Name");
			public string DataElementName => Name;
			public DataElementOutput DataElementOutput => DataElementOutput.Output;
			public Length Top => Get<Length>("Top");
			public Length Left => Get<Length>("Left");
			public Length Width => Get<Length>("Width");
			public Length Height => Get<Length>("Height");
			public string Bookmark => null;
			public string ToolTip => null;
			public int ZIndex => 0;
			public IStyle Style => Get<IStyle>("Style");
			public bool Hidden => false;
			public IAction Action => null;
			public string ToggleItem => null;
			public bool IsDynamicallyHidden => false;
			public bool KeepTogether => false;
			public TargetDeviceKind TargetDevice => TargetDeviceKind.All;
			public string StyleName => null;
			public string Label => null;
			public IRenderComponent Parent { get; set; }
			public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();
			public object GetRenderer(Type rendererType) => null;
			public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button) => ChangeResult.None;
			public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
			public IReportItem RenderItem => null;
			public IReportItem GetRenderItem(float dpiX, float dpiY) => null;
			public Extensibility.Rendering.CustomData CustomData => null;
			public string DataElementValue => null;
			public string Type => "Stamp";
			public TRenderer GetRenderer<TRenderer>() where TRenderer : class, IRenderer => this as TRenderer;

			// Draws the item's area in red.
			public void Render(GraphicsRenderContext context, ILayoutArea area)
			{
				using (var brush = context.Canvas.CreateSolidBrush(Color.Red))
					context.Canvas.FillRectangle(brush, new RectangleF(area.Left, area.Top, area.Width, area.Height));
			}
		}

		private sealed class HostConfiguration : Configuration.IConfigurationProvider
		{
			public string Content => "<Configuration><Extensions><ReportItems><ReportItem Name=\"Stamp\" Type=\"" + typeof(StampItem).AssemblyQualifiedName + "\" /></ReportItems></Extensions></Configuration>";
		}

		private const string Rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <Body><ReportItems>
    <CustomReportItem Name=""Stamp1""><Type>Stamp</Type><Left>1in</Left><Top>1in</Top><Width>1in</Width><Height>1in</Height></CustomReportItem>
  </ReportItems><Height>3in</Height></Body>
  <Width>4in</Width>
</Report>";

		private static IEnumerable<ILayoutArea> Areas(ILayoutArea area) => new[] { area }.Concat(area.Children.SelectMany(Areas));

		[Fact]
		public void ConfiguredCustomItemIsCreatedLaidOutAndDrawn()
		{
			using (var report = new PageReport(new StringReader(Rdlx)))
			using (var metrics = new TextMetricsProvider())
			using (var bitmap = new Bitmap(400, 300))
			{
				var center = Point.Empty;
				bitmap.SetResolution(96, 96);
				report.ConfigurationProvider = new HostConfiguration();
				var run = (IReport)typeof(Document.PageDocument).GetMethod("GetRenderableReport", BindingFlags.NonPublic | BindingFlags.Instance,
					null, new[] { typeof(bool), typeof(bool) }, null).Invoke(report.Document, new object[] { false, false });
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(run, metrics, TargetDeviceKind.Paper, InteractivityType.None))
				{
					var page = layout.Pages.First();
					var area = Areas(page.BodyArea).First(a => a.ContentRange?.Owner is Rendering.Components.Interfaces.ICustomReportItemAdapter || a.ContentRange?.Owner is StampItem);
					var renderer = RenderersFactory.Instance.GetRenderer<IGraphicsRenderer>(area.ContentRange.Owner);
					Assert.IsType<StampItem>(renderer);
					using (var graphics = Graphics.FromImage(bitmap))
						renderer.Render(new GraphicsRenderContext(null, GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Inch), metrics, RenderersFactory.Instance, null), area);
					// The canvas takes twips (inch pages scaled by 1/1440) and draws them at the bitmap's resolution.
					center = new Point((int)((area.Left + area.Width / 2) / 1440f * bitmap.HorizontalResolution), (int)((area.Top + area.Height / 2) / 1440f * bitmap.VerticalResolution));
				}
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(center.X, center.Y).ToArgb());
				Assert.Equal(0, bitmap.GetPixel(2, 2).ToArgb());
			}
		}
	}
}
