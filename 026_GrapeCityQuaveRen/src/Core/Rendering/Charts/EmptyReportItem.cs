/*
 * Stands in for a report body as a zero-size rectangle shape: it exposes the body's child items
 * and style, but reports no name, position, size, action, visibility toggle or page break. Service
 * and renderer lookups are passed to the body when the body is itself a render component. The
 * remaining members return fixed empty, zero or false values, and Initialize and OnClick do
 * nothing.
 */
#nullable disable
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal sealed class EmptyReportItem : IRectangle, IShape, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, IReportItemContainer, IPageRegion
  {
    private readonly IBody body;

    /// <summary>
    /// The body is required; Style, ReportItems and GetService all read through it on every call,
    /// so a null body would fail later.
    /// </summary>
    public EmptyReportItem(IBody body) => this.body = body != null ? body : throw new ArgumentNullException(nameof (body));

    public string Name => string.Empty;

    public string DataElementName => string.Empty;

    public DataElementOutput DataElementOutput => DataElementOutput.NoOutput;

    public Length Top => Length.Zero;

    public Length Left => Length.Zero;

    public Length Width => Length.Zero;

    public Length Height => Length.Zero;

    public string Label => string.Empty;

    public string Bookmark => string.Empty;

    public string ToolTip => string.Empty;

    public int ZIndex => 0;

    /// <summary>
    /// Because the style is the body's, borders set on the body make HasBorders true here, and
    /// RequireArranging then returns true, since this class is an IShape.
    /// </summary>
    public IStyle Style => this.body.Style;

    public bool Hidden => false;

    public IAction Action => (IAction) null;

    public string ToggleItem => string.Empty;

    public bool IsDynamicallyHidden => false;

    public string StyleName => string.Empty;

    public TargetDeviceKind TargetDevice => TargetDeviceKind.All;

    public bool KeepTogether => false;

    /// <summary>
    /// Only the body's items that also implement IRenderComponent are yielded; other items are
    /// skipped rather than cast.
    /// </summary>
    public IEnumerable<IRenderComponent> RenderComponents => ((IEnumerable<IReportItem>) this.ReportItems).OfType<IRenderComponent>();

    public IEnumerable<IReportItem> ReportItems => this.body.ReportItems;

    /// <summary>
    /// A non-null radius, so RequireArranging goes on to test the five corner lengths instead of
    /// stopping at null.
    /// </summary>
    public IRoundingRadius RoundingRadius => EmptyRoundingRadius.Instance;

    public ShapeStyle ShapeStyle => ShapeStyle.Rectangle;

    /// <summary>
    /// With both flags false, GetPageBreak gives BreakLocation.None for this item.
    /// </summary>
    public bool PageBreakAtStart => false;

    public bool PageBreakAtEnd => false;

    public void Initialize(IDataScope dataContext, IPropertyBag properties)
    {
    }

    public ChangeResult OnClick(
      IReportItem reportItem,
      int xPosition,
      int yPosition,
      string imageMapId,
      MouseButton button)
    {
      return ChangeResult.None;
    }

    /// <summary>
    /// The body is cast with as, so a body that is not an IRenderComponent passes null to IfNotNull
    /// instead of throwing.
    /// </summary>
    public object GetService(Type serviceType) => ((this.body as IRenderComponent).IfNotNull<IRenderComponent, object>((Func<IRenderComponent, object>) (x => x.GetService(serviceType))));

    /// <summary>
    /// A renderer of the asked kind, from the services of the body it stands in (null when none).
    /// </summary>
    public object GetRenderer(Type rendererType) => GetService(rendererType);

    /// <summary>
    /// Explicit and auto-implemented: it is reachable only through IRenderComponent and stores any
    /// assigned parent locally without touching the body.
    /// </summary>
    IRenderComponent IRenderComponent.Parent { get; set; }

    public bool ConsumeWhiteSpace => false;
  }
}
