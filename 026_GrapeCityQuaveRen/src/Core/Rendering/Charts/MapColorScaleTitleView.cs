/*
 * Exposes a map color scale title's caption and style, each computed from the report definition
 * only when first read and then cached by Lazy, so a title that is never drawn never evaluates its
 * expressions.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using GrapeCity.QuaveRen.Expressions;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
    using GrapeCity.QuaveRen.Rendering.Components.Map;
    using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
    using CanBeNullAttribute = JetBrains.Annotations.CanBeNullAttribute;

    internal class MapColorScaleTitleView : IMapColorScaleTitle
    {
        [NotNull]
        private readonly Lazy<string> _caption;
        [NotNull]
        private readonly Lazy<IStyle> _style;

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Requires refactoring")]
        public MapColorScaleTitleView([NotNull] PageReportModel.MapColorScaleTitle mapColorScaleTitle, [NotNull] IExpressionEvaluatorService evaluator, [NotNull] IStyleFactory styleFactory)
        {
            // The evaluated caption is cast, not converted, to string, so a result of any other
            // type throws InvalidCastException on the first read of Caption.
            _caption = new Lazy<string>(() => (string)evaluator.Evaluate(mapColorScaleTitle.Caption));
            _style = new Lazy<IStyle>(() => styleFactory.Create(mapColorScaleTitle.Style, evaluator));
        }

        public string Caption => _caption.Value;

        public IStyle Style => _style.Value;
    }
}
