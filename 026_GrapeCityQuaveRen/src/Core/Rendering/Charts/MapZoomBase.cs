/*
 * Base for map views that carry a zoom level; it rejects null arguments at construction but defers
 * evaluating the view definition's Zoom expression until Zoom is first read.
 */
using System;
using Afi = GrapeCity.QuaveRen.PageReportModel;
using Ifx = GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal abstract class MapZoomBase
  {
    private readonly System.Lazy<double> _zoom;
    protected MapZoomBase(Afi::MapView definition, Ifx::IExpressionEvaluatorService evaluator)
    {
      if (definition == null) throw new ArgumentNullException(nameof(definition));
      if (evaluator == null) throw new ArgumentNullException(nameof(evaluator));
      // Lazy caches the first evaluation, so the expression runs at most once per instance, and
      // any evaluation error surfaces on first access to Zoom rather than in the constructor.
      _zoom = new System.Lazy<double>(() => evaluator.Evaluate<double>(definition.Zoom));
    }
    public double Zoom => _zoom.Value;
  }
}
