/*
 * Map title that adds a name, rotation angle, text and text shadow offset to the dockable sub-item
 * behaviour of its base. The three expression-based values are evaluated lazily on the first read
 * of their property and cached, with 0, an empty string and "0pt" passed as the evaluator's second
 * argument.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using ModelMapTitle = GrapeCity.QuaveRen.PageReportModel.MapTitle;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapTitle : MapDockableSubItem, IMapTitle
    {
        private readonly Lazy<double> _angle;
        private readonly Lazy<string> _text;
        private readonly Lazy<Length> _textShadowOffset;

        public MapTitle(ModelMapTitle definition, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, IActionFactory actionFactory, Lazy<double> shadowIntensity)
            : base(definition, evaluator, styleFactory, actionFactory, shadowIntensity)
        {
            // Name is copied eagerly, unlike the other values, so reading it never calls the
            // evaluator.
            Name = definition.Name;
            _angle = new Lazy<double>(() => evaluator.Evaluate(definition.Angle, (double)0));
            _text = new Lazy<string>(() => evaluator.Evaluate(definition.Text, ""));
            _textShadowOffset = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(definition.TextShadowOffset, "0pt"));
        }

        public string Name { get; private set; }
        public double Angle => _angle.Value;
        public string Text => _text.Value;
        public Length TextShadowOffset => _textShadowOffset.Value;
    }
}
