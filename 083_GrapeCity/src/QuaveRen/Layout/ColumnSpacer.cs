/*
 * Supplies a rectangle report item that carries only a background colour. The constructor stores
 * that colour in a new CustomStyle, and every other IRectangle member returns a fixed empty, zero,
 * false or null value. Drawing goes through GetRenderer, which returns the intrinsic graphics
 * renderer for this instance. The item has no child items, and its click, double-click, move and
 * value-change handlers all report that nothing changed, so the spacer adds only painted area and
 * no interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
  /// <summary>
  /// Rectangle of the given size to create spacing between items in adjacent columns.
  /// </summary>
  internal sealed class ColumnSpacer : IRectangle
  {
    /// <summary>
    /// The colour string is stored exactly as given. Every other style value keeps the CustomStyle
    /// constructor defaults, for example empty border styles and zero padding.
    /// </summary>
    public ColumnSpacer(string backgroundColor)
    {
      // Custom IStyle instance is used here because we must
      // create local copy for this reports
      Style = new CustomStyle
      {
        BackgroundColor = backgroundColor,
      };
    }

    public object GetRenderer(Type rendererType)
    {
      // The check needs the exact Type object. Asking for any other type, even one related to
      // IGraphicsRenderer, returns null.
      if (rendererType == typeof(IGraphicsRenderer))
        return GraphicalRenderer.GetIntrinsicRenderer(this);
      return null;
    }

    #region IRectangle Members

    public string Name => string.Empty;

    public string DataElementName => string.Empty;

    public DataElementOutput DataElementOutput => DataElementOutput.Output;

    /// <summary>
    /// Position and size all report zero, so ConvertExtensions.GetBounds gives this item a
    /// zero-size rectangle at 0,0.
    /// </summary>
    public Length TopFromRootContainer => Length.Zero;

    public Length Top => Length.Zero;

    public Length Left => Length.Zero;

    public Length Width => Length.Zero;

    public Length Height => Length.Zero;

    public string Label => string.Empty;

    public string Bookmark => string.Empty;

    public string ToolTip => string.Empty;

    public int ZIndex => 0;

    public IStyle Style { get; private set; }

    public bool Hidden => false;

    public IAction Action => null;

    public string ToggleItem => string.Empty;

    public bool IsDynamicallyHidden => false;

    public string StyleName => string.Empty;

    public TargetDeviceKind TargetDevice => TargetDeviceKind.All;

    public bool KeepTogether => false;

    /// <summary>
    /// This filters ReportItems, which is always empty, so this sequence is always empty too.
    /// </summary>
    public IEnumerable<IRenderComponent> RenderComponents => ReportItems.OfType<IRenderComponent>();

    public IEnumerable<IReportItem> ReportItems => Enumerable.Empty<IReportItem>();

    public IRoundingRadius RoundingRadius => EmptyRoundingRadius.Instance;

    public ShapeStyle ShapeStyle => ShapeStyle.Default;

    public bool PageBreakAtStart => false;

    public bool PageBreakAtEnd => false;

    /// <summary>
    /// Nothing is read from the data scope or the property bag. The spacer's state is fixed once
    /// the constructor has run.
    /// </summary>
    public void Initialize(IDataScope dataContext, IPropertyBag properties)
    {
    }

    public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
      MouseButton button) => ChangeResult.None;

    public ChangeResult OnDoubleClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
      MouseButton button) => ChangeResult.None;

    public ChangeResult OnValueChange(IReportItem reportItem, IValueCollection newValues) => ChangeResult.None;

    public ChangeResult OnMove(IReportItem reportItem, IReportItem target, int xPosition, int yPosition) =>
      ChangeResult.None;

    public object GetService(Type serviceType) => null;

    public bool ConsumeWhiteSpace => false;

    #endregion //IRectangle Members
  }
}
