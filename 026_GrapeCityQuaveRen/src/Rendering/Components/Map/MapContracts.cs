/*
 * Interfaces a map renderer depends on for actions, licensing, its drawing device and styles, each
 * hidden from editor member lists, plus the internal MapLayerLevel enum.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IActionFactory
  {
    IAction CreateAction(Action action, IExpressionEvaluatorService evaluator);
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IMapLicenseProvider
  {
    bool IsLicensed { get; }

    string MapLicenseBanner { get; }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IMapRenderDevice
  {
    /// <summary>
    /// The device supplies text measurement, the canvas, a format provider and licensing for map
    /// drawing.
    /// </summary>
    ITextMetricsProvider TextMetricsProvider { get; }

    IDrawingCanvas Canvas { get; }

    System.IFormatProvider Culture { get; }

    IMapLicenseProvider LicenseProvider { get; }

    /// <summary>
    /// Two overloads register an interactive area for an element; the second also takes explicit
    /// bounds as a RectangleF.
    /// </summary>
    IInteractiveScope TrackInteractiveArea(object element, bool transparent);

    IInteractiveScope TrackInteractiveArea(object element, bool transparent, System.Drawing.RectangleF bounds);
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IStyleFactory
  {
    IStyle Create(Style style, IExpressionEvaluatorService evaluator);
  }

  internal enum MapLayerLevel
  {
    Shadow,
    Element,
    Border,
    MarkerAndLabel
  }
}
