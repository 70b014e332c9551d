/*
 * Maps a report item to the renderer that draws it in the RDF export. Each renderer type is
 * created on first request and then reused for all later items, so the renderers handed out here
 * are shared and must not keep per-item state between calls. Items hidden on the target device get
 * a renderer that draws nothing.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using DVChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal static class RendererFactory
  {
    /// <summary>
    /// Cached renderer instances, each filled on first use by the matching getter below.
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
    /// <summary>
    /// Kept apart from _textBoxRenderer, so delayed text uses its own TextBoxRenderer instance.
    /// </summary>
    private static TextBoxRenderer _delayedTextRenderer;
    private static BarcodeRenderer _barcodeRenderer;
    private static GenericRenderer _genericRenderer;
    private static SectionRenderer _sectionRenderer;
    private static NullRenderer _nullRenderer;
    private static TextBoxNullRenderer _textBoxNullRenderer;
    private static InputFieldTextRenderer _inputFieldTextRenderer;
    private static InputFieldCheckBoxRenderer _inputFieldCheckBoxRenderer;

    /// <summary>
    /// The type tests run in order and the first match wins, so an item implementing several
    /// interfaces gets the earliest matching renderer; an IRectangle that is also an IShape gets
    /// the RectangleRenderer. A null item skips the visibility check and falls through to the
    /// ContainerRenderer, which is also the fallback for any unrecognized item.
    /// </summary>
    internal static IRdfRenderer GetReportItemRenderer(IReportItem reportItem, TargetDeviceKind target)
    {
      // Visibility is checked before any type test, so a hidden item of any type gets the
      // NullRenderer.
      if (reportItem != null && !reportItem.TargetDevice.IsVisible(target))
      {
        return _nullRenderer ?? (_nullRenderer = new NullRenderer());
      }
      if (reportItem is ITextBox)
      {
        return _textBoxRenderer ?? (_textBoxRenderer = new TextBoxRenderer());
      }
      if (reportItem is ILine)
      {
        return _lineRenderer ?? (_lineRenderer = new LineRenderer());
      }
      if (reportItem is IRectangle)
      {
        return _rectangleRenderer ?? (_rectangleRenderer = new RectangleRenderer());
      }
      if (reportItem is IShape)
      {
        return _shapeRenderer ?? (_shapeRenderer = new ShapeRenderer());
      }
      // Tables, matrices and tablix items share one renderer.
      if (reportItem is ITable || reportItem is IMatrix || reportItem is ITablix)
      {
        return _tableRenderer ?? (_tableRenderer = new TableRenderer());
      }
      if (reportItem is IImage)
      {
        return _imageRenderer ?? (_imageRenderer = new ImageRenderer());
      }
      if (reportItem is IChart || reportItem is DVChart)
      {
        return _chartRenderer ?? (_chartRenderer = new ChartRenderer());
      }
      if (reportItem is ICheckBox)
      {
        return _checkboxRenderer ?? (_checkboxRenderer = new CheckboxRenderer());
      }
      if (reportItem is IFormattedText)
      {
        return _formattedTextRenderer ?? (_formattedTextRenderer = new FormattedTextRenderer());
      }
      if (reportItem is IBarcodeReportItem)
      {
        return _barcodeRenderer ?? (_barcodeRenderer = new BarcodeRenderer());
      }
      // Maps have no dedicated renderer here and use the generic one.
      if (reportItem is IMap)
      {
        return _genericRenderer ?? (_genericRenderer = new GenericRenderer());
      }

      if (reportItem is IInputTextField)
      {
        return _inputFieldTextRenderer ?? (_inputFieldTextRenderer = new InputFieldTextRenderer());
      }

      if (reportItem is IInputCheckBoxField)
      {
        return _inputFieldCheckBoxRenderer ?? (_inputFieldCheckBoxRenderer = new InputFieldCheckBoxRenderer());
      }

      if (reportItem is ICustomReportItem)
      {
        return _customItemRenderer ?? (_customItemRenderer = new CustomItemRenderer());
      }

      return _containerRenderer ?? (_containerRenderer = new ContainerRenderer());
    }

    /// <summary>
    /// Returns the separate TextBoxRenderer for delayed text, or a TextBoxNullRenderer when the
    /// item is hidden on the target. A null item gets the regular instance.
    /// </summary>
    internal static TextBoxRenderer GetDelayedTextRenderer(IReportItem reportItem, TargetDeviceKind target)
    {
      if (reportItem != null && !reportItem.TargetDevice.IsVisible(target))
      {
        return _textBoxNullRenderer ?? (_textBoxNullRenderer = new TextBoxNullRenderer());
      }
      return _delayedTextRenderer ?? (_delayedTextRenderer = new TextBoxRenderer());
    }

    /// <summary>
    /// Takes no item and no target, so there is no visibility check; every call returns the same
    /// instance once created.
    /// </summary>
    internal static IRdfRenderer GetSectionRenderer()
    {
      return _sectionRenderer ?? (_sectionRenderer = new SectionRenderer());
    }
  }
}
