/*
 * Maps each report item kind to the area renderer used when writing report pages as HTML, with a
 * separate set of renderers chosen once for email output. Create builds one selector per output
 * mode and fills a type-keyed table, sharing renderer instances across item kinds. GetRenderer
 * then picks an entry from that table by testing the item against each interface in a fixed order,
 * and falls back to an empty renderer for items hidden on the target device or to a default
 * image-area renderer when no entry matches.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using IChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart;
using DVChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	internal sealed class RendererSelector
	{
		private RendererSelector(IRenderersFactory renderersFactory, ImageAreaRenderer defaultRenderer)
		{
			_renderersFactory = renderersFactory;
			_defaultRenderer = defaultRenderer;
		}

		internal static RendererSelector Create(IRenderersFactory renderersFactory, bool email)
		{
			// In email mode, charts get the same CellRenderer instance as the default, so both
			// paths render charts identically.
			ImageAreaRenderer defaultRenderer = email ? (ImageAreaRenderer)new CellRenderer(renderersFactory) : new OverflowHiddenRenderer(renderersFactory);
			ImageAreaRenderer chartRenderer = email ? defaultRenderer : new ImageMapRenderer(renderersFactory);

			AreaRendererBase table = email ? (AreaRendererBase)new GridRenderer() : new TableRenderer();
			// One TableRenderer2 instance is shared in email mode by rectangles, shapes, list
			// contents and generic containers.
			var rectangle = new TableRenderer2();
			AreaRendererBase containerRenderer = email ? (AreaRendererBase)rectangle : new SplittingLayoutAreaRenderer(true);
			var r = new RendererSelector(renderersFactory, defaultRenderer);
			r._renderers.Add(typeof(IList), email ? new NestedTableRenderer() : (AreaRendererBase)new DivLayoutAreaRenderer());
			r._renderers.Add(typeof(ITable), table);
			r._renderers.Add(typeof(ITablix), table);
			r._renderers.Add(typeof(IMatrix), table);
			r._renderers.Add(typeof(IRectangle), containerRenderer);
			r._renderers.Add(typeof(IShape), containerRenderer);
			r._renderers.Add(typeof(IListContent), email ? rectangle : (AreaRendererBase)new AbsoluteLayoutAreaRenderer());
			r._renderers.Add(typeof(IReportItemContainer), email ? rectangle : (AreaRendererBase)new SplittingLayoutAreaRenderer(false));
			r._renderers.Add(typeof(IChart), chartRenderer);
			r._renderers.Add(typeof(DVChart), chartRenderer);
			r._renderers.Add(typeof(ICheckBox), email ? new CheckBoxRenderer3() : (AreaRendererBase)new CheckBoxRenderer2());
			r._renderers.Add(typeof(IImage), email ? new ImageRenderer() : (AreaRendererBase)new BackgroundImageRenderer());
			// Reading r._emptyRenderer here works because field initializers run before the
			// constructor body, so the field is already set when Create uses it.
			r._renderers.Add(typeof(ILine), email ? r._emptyRenderer : new BorderRenderer());
			r._renderers.Add(typeof(ISubreport), email ? new SubreportRenderer() : (AreaRendererBase)new SubreportLayoutAreaRenderer());
			r._renderers.Add(typeof(ITextBox), email ? new TextRenderer() : (AreaRendererBase)new TextBoxRenderer());
			r._renderers.Add(typeof(ITocItem), email ? new TextRenderer() : (AreaRendererBase)new TocRenderer());
			// The table holds one key per interface, because HybridDictionary.Add throws on a
			// duplicate key.
			return r;
		}

		public AreaRendererBase GetRenderer(ILayoutArea area, TargetDeviceKind target)
		{
			if (area == null) return null;
			var item = area.ReportItem;
			if (item == null) return null;
			AreaRendererBase renderer = null;
			// The two TargetDeviceKind enums are converted by their underlying numeric value, so a
			// hidden item yields the empty renderer before any type test.
			if (!LayersUtils.IsVisible((GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind)item.TargetDevice, (GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind)target))
				return _emptyRenderer;
			if (item is ITextBox)
				renderer = _renderers[typeof(ITextBox)] as AreaRendererBase;
			// In this else-if chain the first matching interface wins. For example, an item
			// implementing both IList and IListContent gets the IList renderer, and IFixedPage and
			// IBandedList items share the container entry.
			if (item is ICheckBox)
				renderer = _renderers[typeof(ICheckBox)] as AreaRendererBase;
			else if (item is ITocItem)
				renderer = _renderers[typeof(ITocItem)] as AreaRendererBase;
			else if (item is IList)
				renderer = _renderers[typeof(IList)] as AreaRendererBase;
			else if (item is IListContent)
				renderer = _renderers[typeof(IListContent)] as AreaRendererBase;
			else if (item is ITable)
				renderer = _renderers[typeof(ITable)] as AreaRendererBase;
			else if (item is IImage)
				renderer = _renderers[typeof(IImage)] as AreaRendererBase;
			else if (item is ITablix)
				renderer = _renderers[typeof(ITablix)] as AreaRendererBase;
			else if (item is IMatrix)
				renderer = _renderers[typeof(IMatrix)] as AreaRendererBase;
			else if (item is IRectangle)
				renderer = _renderers[typeof(IRectangle)] as AreaRendererBase;
			else if (item is IShape)
				renderer = _renderers[typeof(IShape)] as AreaRendererBase;
			else if (item is ILine)
				renderer = _renderers[typeof(ILine)] as AreaRendererBase;
			else if (item is ISubreport)
				renderer = _renderers[typeof(ISubreport)] as AreaRendererBase;
			else if (item is IChart)
				renderer = _renderers[typeof(IChart)] as AreaRendererBase;
			else if (item is DVChart)
				renderer = _renderers[typeof(DVChart)] as AreaRendererBase;
			else if (item is IReportItemContainer || item is IFixedPage || item is IBandedList)
				renderer = _renderers[typeof(IReportItemContainer)] as AreaRendererBase;
			// Items that match no branch, and entries that are not AreaRendererBase, fall back to
			// the default renderer, so the result is non-null whenever area and its report item
			// are non-null.
			if (renderer == null)
				renderer = _defaultRenderer;
			return renderer;
		}

		internal IImageRenderer GetImageRenderer(ILayoutArea area)
		{
			// The area must be non-null here, because the factory is queried directly with its
			// report item.
			return _renderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
		}

		private readonly IRenderersFactory _renderersFactory;

		private ImageAreaRenderer _defaultRenderer;

		/// <summary>
		/// The table is keyed by interface Type and its values are stored as object, which is why
		/// GetRenderer casts each lookup.
		/// </summary>
		private readonly HybridDictionary _renderers = new HybridDictionary();
		private readonly AreaRendererBase _emptyRenderer = new EmptyImageRenderer();
	}
}
