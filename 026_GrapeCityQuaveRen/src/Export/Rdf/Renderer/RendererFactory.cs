/*
 * Picks the renderer that draws a report item in the Rdf export, based on the item's runtime
 * interface type and whether its target-device setting is visible for the requested target. Each
 * renderer kind is created lazily on first request and then cached in a static field, so every
 * later call for that kind returns the same shared instance. Hidden items get a null renderer
 * instead. The delayed-text and section renderers have their own entry points and caches.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Layout;
using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    static internal class RendererFactory
    {
        /// <summary>
        /// Each field stays null until its renderer kind is first requested, then holds that one
        /// instance for all later calls.
        /// </summary>
        private static ContainerRenderer _containerRenderer;
        private static TextBoxRenderer _textBoxRenderer;
        private static LineRenderer _lineRenderer;
        private static ShapeRenderer _shapeRenderer;
        private static RectangleRenderer _rectangleRenderer;
        private static TableRenderer _tableRenderer;
        private static ImageRenderer _imageRenderer;
        private static ChartRenderer _chartRenderer;
        private static FormattedTextRenderer _formattedTextRenderer;
        private static CheckboxRenderer _checkboxRenderer;
        private static CustomItemRenderer _customItemRenderer;
        private static TextBoxRenderer _delayedTextRenderer;
        private static BarcodeRenderer _barcodeRenderer;
        private static GenericRenderer _genericRenderer;
        private static SectionRenderer _sectionRenderer;
        private static NullRenderer _nullRenderer;

        /// <summary>
        /// The visibility check runs first, so a hidden item of any type gets the null renderer. A
        /// null item skips that check, fails every type test below and ends with the container
        /// renderer.
        /// </summary>
        static internal IRdfRenderer GetReportItemRenderer(IReportItem reportItem, TargetDeviceKind target)
        {
            if(reportItem != null && !LayersUtils.IsVisible((TargetDeviceKind)reportItem.TargetDevice, target))
                return _nullRenderer ?? (_nullRenderer = new NullRenderer());
            // The first matching test wins. An item implementing several of these interfaces, say
            // both IRectangle and IShape, gets the renderer of the earlier test.
            if (reportItem is ITextBox)
                return _textBoxRenderer ?? (_textBoxRenderer = new TextBoxRenderer());

            if (reportItem is ILine)
                return _lineRenderer ?? (_lineRenderer = new LineRenderer());

            if (reportItem is IRectangle)
                return _rectangleRenderer ?? (_rectangleRenderer = new RectangleRenderer());

            if (reportItem is IShape)
                return _shapeRenderer ?? (_shapeRenderer = new ShapeRenderer());

            // Tables, matrices and tablixes all share one TableRenderer instance.
            if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable ||
                reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix.IMatrix ||
                reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix)
                return _tableRenderer ?? (_tableRenderer = new TableRenderer());
            if (reportItem is IImage)
                return _imageRenderer ?? (_imageRenderer = new ImageRenderer());
            if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart ||
                reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)
                return _chartRenderer ?? (_chartRenderer = new ChartRenderer());

            if (reportItem is ICheckBox)
                return _checkboxRenderer ?? (_checkboxRenderer = new CheckboxRenderer());
            if (reportItem is IFormattedText)
                return _formattedTextRenderer ?? (_formattedTextRenderer = new FormattedTextRenderer());

            if (reportItem is IBarcodeReportItem)
                return _barcodeRenderer ?? (_barcodeRenderer = new BarcodeRenderer());
            // Maps have no dedicated renderer here and use the shared generic renderer.
            if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap)
                return _genericRenderer ?? (_genericRenderer = new GenericRenderer());

            if (reportItem is ICustomReportItem)
                return _customItemRenderer ?? (_customItemRenderer = new CustomItemRenderer());

            // Any item matching none of the tests above, including null, is drawn by the container
            // renderer.
            return _containerRenderer ?? (_containerRenderer = new ContainerRenderer());
        }

        /// <summary>
        /// This cache is separate from the one GetReportItemRenderer uses, so delayed text never
        /// shares an instance with ordinary text boxes. A hidden item gets a TextBoxNullRenderer,
        /// which must be assignable to TextBoxRenderer to fit the return type.
        /// </summary>
        static internal TextBoxRenderer GetDelayedTextRenderer(IReportItem reportItem, TargetDeviceKind target)
        {
            if (reportItem != null && !LayersUtils.IsVisible((TargetDeviceKind)reportItem.TargetDevice, target))
                return _textBoxNullRenderer ?? (_textBoxNullRenderer = new TextBoxNullRenderer());
            return _delayedTextRenderer ?? (_delayedTextRenderer = new TextBoxRenderer());
        }
        
        static internal IRdfRenderer GetSectionRenderer()
        {
            return _sectionRenderer ?? (_sectionRenderer = new SectionRenderer());
        }

        /// <summary>
        /// This field is cached the same way as the fields above, and only GetDelayedTextRenderer
        /// uses it.
        /// </summary>
        private static TextBoxNullRenderer _textBoxNullRenderer;
    }
}
