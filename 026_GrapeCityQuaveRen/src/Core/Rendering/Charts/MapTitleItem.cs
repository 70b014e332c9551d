/*
 * Supplies a map title's name, angle, text and text shadow offset by evaluating the report
 * definition's expressions on first access, leaving the remaining settings to the base dockable
 * sub-item. Each lazy value is computed once and then reused.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System;
  using QuaveRen.Rendering.Components.Map;
  using Expressions;
  using Extensibility.Rendering.Components.Map;
  using PageReportModel;
  using MapDockableSubItem = GrapeCity.QuaveRen.Rendering.Components.Map.MapDockableSubItem;
  
  internal class MapTitleItem : MapDockableSubItem, IMapTitle
  {
    private readonly Lazy<double> _angle;
    private readonly Lazy<string> _text;
    private readonly Lazy<Length> _textShadowOffset;
    private string _name;

    public MapTitleItem(PageReportModel.MapTitle definition, IExpressionEvaluatorService evaluator,
      IStyleFactory styleFactory, IActionFactory actionFactory, Lazy<double> shadowIntensity) : base(definition, evaluator, styleFactory, actionFactory, shadowIntensity)
    {
      // Name is copied straight from the definition rather than evaluated as an expression.
      Name = definition.Name;
      _angle = new Lazy<double>(() => evaluator.Evaluate(definition.Angle, 0D));
      _text = new Lazy<string>(() => evaluator.Evaluate(definition.Text, string.Empty));
      // The result of EvaluateLength is cast to Length, and a missing offset falls back to zero
      // points.
      _textShadowOffset = new Lazy<Length>(() => (Length) evaluator.EvaluateLength(definition.TextShadowOffset, "0pt"));
    }

    public string Name
    {
      get { return _name; }
      private set { _name = value; }
    }

    public double Angle
    {
      get { return _angle.Value; }
    }

    public string Text
    {
      get { return _text.Value; }
    }

    public Length TextShadowOffset
    {
      get { return _textShadowOffset.Value; }
    }
  }
}
