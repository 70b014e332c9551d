/*
 * Maps each report item in a page layout to the renderer that writes it as HTML, with a second set
 * of renderers used when the output is an email message. CreateHtmlRenderers builds the whole
 * table once, keyed by report item interface type, and several keys share one renderer instance.
 * GetRenderer then tests the item of a layout area against those interfaces in a fixed order and
 * returns the matching entry. Items hidden for the target device get a renderer that writes
 * nothing, and items that match no entry fall back to the image renderer.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using Chart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using DV = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    internal sealed class HtmlRendererFactory
    {
        /// <summary>
        /// Component renderer source; the image and chart renderers receive it, and
        /// GetImageRenderer resolves through it.
        /// </summary>
        private readonly IRenderersFactory _renderersFactory;
        /// <summary>
        /// Keyed by interface Type, with renderer instances as values that are shared by every item
        /// of that type. HybridDictionary.Add throws on a duplicate key, so each type may be
        /// registered only once.
        /// </summary>
        private readonly HybridDictionary _renderers = new HybridDictionary();
        /// <summary>
        /// Returned for items hidden on the target device. In email mode it is also registered for
        /// lines, so those produce no output.
        /// </summary>
        private readonly ReportItemRendererBase _nullRenderer = new NullRenderer();
        /// <summary>
        /// Fallback for items that match no entry. In email mode the same instance also draws
        /// charts.
        /// </summary>
        private ReportItemImageRenderer _imageRenderer;

        private HtmlRendererFactory(IRenderersFactory renderersFactory, ReportItemImageRenderer imageRenderer)
        {
            _renderersFactory = renderersFactory;
            _imageRenderer = imageRenderer;
        }

        /// <summary>
        /// The constructor is private, so instances come only from here, with every renderer for
        /// one mode registered before the factory is returned.
        /// </summary>
        internal static HtmlRendererFactory CreateHtmlRenderers(IRenderersFactory renderersFactory,
          bool isMailMessageMode)
        {
            ReportItemImageRenderer imageRenderer = isMailMessageMode
              ? new ReportItemImageEmailRenderer(renderersFactory)
              : (ReportItemImageRenderer)new ReportItemImageHtmlRenderer(renderersFactory);

            // In email mode charts reuse the image renderer instance and are output as images;
            // HTML output gets a dedicated chart renderer.
            var chartRenderer = isMailMessageMode
              ? (ReportItemRendererBase)imageRenderer
              : new ChartHtmlRenderer(renderersFactory);

            // Table, tablix and matrix items share this one instance.
            var tableRenderer = isMailMessageMode
              ? (ReportItemRendererBase)new TableEmailRenderer()
              : new TableHtmlRenderer();

            // In email mode this single instance backs rectangles, shapes, list contents and
            // generic containers. It is created in HTML mode too but not registered there.
            var rectangleRendererEmail = new ReportItemContainerEmailRenderer();
            // The HTML rectangle renderer built with true serves rectangles and shapes. A separate
            // one built with false serves generic containers.
            var rectangleRenderer = isMailMessageMode
              ? (ReportItemRendererBase)rectangleRendererEmail
              : new RectangleHtmlRenderer(true);

            var renderer = new HtmlRendererFactory(renderersFactory, imageRenderer);

            renderer._renderers.Add(typeof(IList), isMailMessageMode
              ? (object)new ListEmailRenderer()
              : new ListHtmlRenderer());
            renderer._renderers.Add(typeof(ITable), tableRenderer);
            renderer._renderers.Add(typeof(ITablix), tableRenderer);
            renderer._renderers.Add(typeof(IMatrix), tableRenderer);
            renderer._renderers.Add(typeof(IRectangle), rectangleRenderer);
            renderer._renderers.Add(typeof(IShape), rectangleRenderer);
            renderer._renderers.Add(typeof(IListContent), isMailMessageMode
              ? (object)rectangleRendererEmail
              : new ListContentHtmlRenderer());
            renderer._renderers.Add(typeof(IReportItemContainer), isMailMessageMode
              ? (object)rectangleRendererEmail
              : new RectangleHtmlRenderer(false));
            renderer._renderers.Add(typeof(Chart.IChart), chartRenderer);
            renderer._renderers.Add(typeof(DV.IChart), chartRenderer);
            renderer._renderers.Add(typeof(ICheckBox), isMailMessageMode
              ? (object)new CheckBoxEmailRenderer()
              : new CheckBoxHtmlRenderer());
            renderer._renderers.Add(typeof(IImage), isMailMessageMode
              ? (object)new ImageEmailRenderer()
              : new ImageHtmlRenderer());
            renderer._renderers.Add(typeof(ILine), isMailMessageMode
              ? renderer._nullRenderer
              : new LineHtmlRenderer());
            renderer._renderers.Add(typeof(ISubreport), isMailMessageMode
              ? (object)new SubreportEmailRenderer()
              : new SubreportHtmlRenderer());
            renderer._renderers.Add(typeof(ITextBox), isMailMessageMode
              ? (object)new TextboxEmailRenderer()
              : new TextboxHtmlRenderer());
            // In email mode TOC items get their own text box email renderer, a separate instance
            // from the one registered for ITextBox.
            renderer._renderers.Add(typeof(ITocItem), isMailMessageMode
              ? (object)new TextboxEmailRenderer()
              : new TocItemHtmlRenderer());
            return renderer;
        }

        /// <summary>
        /// Returns null when the area or its report item is missing, so callers must check for
        /// that. Otherwise the result is never null, because a failed lookup falls through to the
        /// image renderer.
        /// </summary>
        public ReportItemRendererBase GetRenderer(ILayoutArea area, TargetDeviceKind target)
        {
            if (area == null)
            {
                return null;
            }

            var ri = area.ReportItem;
            if (ri == null)
            { 
                return null; 
            }
            ReportItemRendererBase rendererBase = null; 
            // Visibility is tested before the type dispatch, so a hidden item of any type gets the
            // null renderer.
            if (!LayersUtils.IsVisible(ri.TargetDevice, target))
            {
                return _nullRenderer;
            }

            // This check stands apart from the else-if chain below. A text box that also
            // implements one of the later interfaces ends up with that entry, and one that matches
            // none of them keeps the text box renderer.
            if (ri is ITextBox)
            {
                rendererBase = _renderers[typeof(ITextBox)] as ReportItemRendererBase;
            }
            
            // The first matching interface wins. For example, an item that is both IList and
            // IReportItemContainer gets the list renderer.
            if (ri is ICheckBox)
            {
                rendererBase = _renderers[typeof(ICheckBox)] as ReportItemRendererBase;
            }
            else if (ri is ITocItem)
            {
                rendererBase = _renderers[typeof(ITocItem)] as ReportItemRendererBase;
            }
            else if (ri is IList)
            {
                rendererBase = _renderers[typeof(IList)] as ReportItemRendererBase;
            }
            else if (ri is IListContent)
            {
                rendererBase = _renderers[typeof(IListContent)] as ReportItemRendererBase;
            }
            else if (ri is ITable)
            {
                rendererBase = _renderers[typeof(ITable)] as ReportItemRendererBase;
            }
            else if (ri is IImage)
            {
                rendererBase = _renderers[typeof(IImage)] as ReportItemRendererBase;
            }
            else if (ri is ITablix)
            {
                rendererBase = _renderers[typeof(ITablix)] as ReportItemRendererBase;
            }
            else if (ri is IMatrix)
            {
                rendererBase = _renderers[typeof(IMatrix)] as ReportItemRendererBase;
            }
            else if (ri is IRectangle)
            {
                rendererBase = _renderers[typeof(IRectangle)] as ReportItemRendererBase;
            }
            else if (ri is IShape)
            {
                rendererBase = _renderers[typeof(IShape)] as ReportItemRendererBase;
            }
            else if (ri is ILine)
            {
                rendererBase = _renderers[typeof(ILine)] as ReportItemRendererBase;
            }
            else if (ri is ISubreport)
            {
                rendererBase = _renderers[typeof(ISubreport)] as ReportItemRendererBase;
            }
            else if (ri is Chart.IChart)
            {
                rendererBase = _renderers[typeof(Chart.IChart)] as ReportItemRendererBase;
            }
            else if (ri is DV.IChart)
            {
                rendererBase = _renderers[typeof(DV.IChart)] as ReportItemRendererBase;
            }
            else if (ri is IReportItemContainer || ri is IFixedPage || ri is IBandedList)
            {
                rendererBase = _renderers[typeof(IReportItemContainer)] as ReportItemRendererBase;
            }

            // An item that implements none of the tested interfaces is drawn by the image
            // renderer.
            return rendererBase ?? _imageRenderer;
        }

        /// <summary>
        /// Resolves through the component factory rather than the table. The area must be non-null,
        /// because its ReportItem is read without a check.
        /// </summary>
        internal IImageRenderer GetImageRenderer(ILayoutArea area)
        {
            return _renderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
        }
    }
}
