/*
 * Base class for map sub-items that turns a report model sub-item into rendering values: style,
 * margins, location, size, z-index and shadow intensity. The constructor checks its inputs and
 * sets up one Lazy per value. Each expression is evaluated through the given evaluator on the
 * first read of its property and cached after that. Location and size go through helper methods
 * that keep a missing definition as null.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  using System;
  using System.ComponentModel;
  using Expressions;
  using Extensibility.Rendering.Components.Map;
  using QuaveRen.Rendering.Components;
  using PageReportModel;
  using IStyle = Extensibility.Rendering.Components.IStyle;
  using MapLocation = Extensibility.Rendering.Components.Map.MapLocation;
  using MapSize = Extensibility.Rendering.Components.Map.MapSize;
  using MapUnit = Extensibility.Rendering.Components.Map.MapUnit;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class MapSubItem : IMapSubItem
  {
    private readonly Lazy<double> _shadowIntensity;
    private readonly Lazy<IStyle> _style;
    private readonly Lazy<Length> _leftMargin;
    private readonly Lazy<Length> _topMargin;
    private readonly Lazy<Length> _rightMargin;
    private readonly Lazy<Length> _bottomMargin;
    private readonly Lazy<MapLocation> _mapLocation;
    private readonly Lazy<MapSize> _mapSize;
    private readonly Lazy<int> _zIndex;

    protected MapSubItem(PageReportModel.MapSubItem subItem, 
      IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, Lazy<double> shadowIntensity)
    {
      // The definition and evaluator stay available to derived classes through RdlSubItem and
      // Evaluator. A null for either of them, or for the style factory, throws
      // ArgumentNullException here instead of on a later lazy read.
      RdlSubItem = subItem ?? throw new ArgumentNullException(nameof(subItem));
      Evaluator = evaluator ?? throw new ArgumentNullException(nameof(evaluator));
      if (styleFactory == null)
        throw new ArgumentNullException(nameof(styleFactory));

      // Stored as passed, so ShadowIntensity reads the caller's Lazy and nothing is evaluated in
      // this class.
      _shadowIntensity = shadowIntensity;

      _style = new Lazy<IStyle>(() => styleFactory.Create(subItem.Style, evaluator));
      // Each margin falls back to the length "0pt" when its expression gives no value, and the
      // evaluator's result is cast to Length.
      _leftMargin = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(subItem.LeftMargin, "0pt"));
      _topMargin = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(subItem.TopMargin, "0pt"));
      _rightMargin = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(subItem.RightMargin, "0pt"));
      _bottomMargin = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(subItem.BottomMargin, "0pt"));
      _mapLocation = new Lazy<MapLocation>(() => EvalLocation(subItem.MapLocation, evaluator));
      _mapSize = new Lazy<MapSize>(() => EvalSize(subItem.MapSize, evaluator));
      _zIndex = new Lazy<int>(() => evaluator.Evaluate(subItem.ZIndex,0));
    }

    private static MapLocation EvalLocation(PageReportModel.MapLocation location,
      IExpressionEvaluatorService evaluator)
    {
      if (location == null)
        return null;

      // Each inner Lazy is read as soon as it is created, so all three fields are evaluated
      // together when MapLocation is first requested; Left and Top default to 0 and Unit to
      // Percentage.
      return new MapLocation
      {
        Left = new Lazy<double>(() => evaluator.Evaluate(location.Left, 0D)).Value,
        Top = new Lazy<double>(() => evaluator.Evaluate(location.Top, 0D)).Value,
        Unit = new Lazy<MapUnit>(() => evaluator.Evaluate(location.Unit, MapUnit.Percentage)).Value
      };
    }

    private static MapSize EvalSize(PageReportModel.MapSize size, IExpressionEvaluatorService evaluator)
    {
      // A missing size yields null, and the MapSize property then returns null on every read.
      if (size == null)
        return null;

      return new MapSize
      {
        Width = new Lazy<double>(() => evaluator.Evaluate(size.Width, 0D)).Value,
        Height = new Lazy<double>(() => evaluator.Evaluate(size.Height, 0D)).Value,
        Unit = new Lazy<MapUnit>(() => evaluator.Evaluate(size.Unit, MapUnit.Percentage)).Value
      };
    }

    protected PageReportModel.MapSubItem RdlSubItem { get; private set; }

    protected IExpressionEvaluatorService Evaluator { get; private set; }

    public double ShadowIntensity
    {
      get { return _shadowIntensity.Value; }
    }

    public IStyle Style
    {
      get { return _style.Value; }
    }

    public MapLocation MapLocation
    {
      get { return _mapLocation.Value; }
    }

    public MapSize MapSize
    {
      get { return _mapSize.Value; }
    }

    public Length LeftMargin
    {
      get { return _leftMargin.Value; }
    }

    public Length RightMargin
    {
      get { return _rightMargin.Value; }
    }


    public Length TopMargin
    {
      get { return _topMargin.Value; }
    }

    public Length BottomMargin
    {
      get { return _bottomMargin.Value; }
    }

    public int ZIndex
    {
      get { return _zIndex.Value; }
    }
  }
}
