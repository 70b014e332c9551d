/*
 * Builds the rendering view of a map color scale from its report definition: each setting is an
 * expression evaluated once, on first read, through Lazy fields filled in the constructor, most of
 * them with a fixed default. The scale's elements are gathered from the map's vector layers, and
 * the label behavior depends on them, so reading LabelBehavior first also forces the elements to
 * be created. The map's layers are read when the elements are enumerated, not at construction.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using GrapeCity.QuaveRen.Core.Rendering.Charts;
    using GrapeCity.QuaveRen.Drawing;
    using GrapeCity.QuaveRen.Expressions;
    using GrapeCity.QuaveRen.Extensibility;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
    using GrapeCity.QuaveRen.Rendering.Tools;
    using System.Collections.Generic;
    using System.Linq;
    using Color = System.Drawing.Color;
    using Length = GrapeCity.QuaveRen.PageReportModel.Length;
    // The code-annotation attributes (System.Diagnostics.CodeAnalysis holds an inaccessible NotNullAttribute here).
    using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MapColorScale : MapDockableSubItem, IMapColorScale
    {
        [NotNull]
        private readonly Lazy<IMapColorScaleTitle> _title;
        [NotNull]
        private readonly Lazy<MapLabelPlacement> _labelPlacement;
        [NotNull]
        private readonly Lazy<bool> _hideEndLabels;
        [NotNull]
        private readonly Lazy<Length> _tickMarkLength;
        [NotNull]
        private readonly Lazy<MapLabelBehavior> _labelBehavior;
        [NotNull]
        private readonly Lazy<Color> _colorBarBorderColor;
        [NotNull]
        private readonly Lazy<string> _labelFormat;
        [NotNull]
        private readonly Lazy<int> _labelInterval;
        [NotNull]
        private readonly Lazy<string> _noDataText;
        [NotNull]
        private readonly Lazy<string> _rangeGapColor;
        [NotNull]
        private readonly Lazy<IEnumerable<IMapColorScaleElement>> _elements;

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Requires refactoring")]
        public MapColorScale(
            [NotNull] PageReportModel.MapColorScale mapColorScale,
            [NotNull] IExpressionEvaluatorService evaluator,
            [NotNull] IStyleFactory styleFactory,
            [NotNull] IActionFactory actionFactory,
            [NotNull] IMap map,
            [NotNull] Lazy<double> shadowIntensity)
            : base(mapColorScale, evaluator, styleFactory, actionFactory, shadowIntensity)
        {
            _title = new Lazy<IMapColorScaleTitle>(() => new MapColorScaleTitleView(mapColorScale.MapColorScaleTitle, evaluator, styleFactory));
            _labelPlacement = new Lazy<MapLabelPlacement>(() => evaluator.Evaluate(mapColorScale.LabelPlacement, MapLabelPlacement.Alternate));
            _labelBehavior = new Lazy<MapLabelBehavior>(() => EvaluateLabelBehavior(mapColorScale, evaluator));
            _hideEndLabels = new Lazy<bool>(() => evaluator.Evaluate<bool>(mapColorScale.HideEndLabels));
            // Tick marks default to 2.25pt, and labels to the format #,##0.## (1234.5 shows as
            // 1,234.5) with an interval of 1.
            _tickMarkLength = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(mapColorScale.TickMarkLength, @"2.25pt"));
            // The border color default Black is turned into a Color here, while RangeGapColor,
            // defaulting to White, stays a string.
            _colorBarBorderColor = new Lazy<Color>(() => evaluator.Evaluate(mapColorScale.ColorBarBorderColor, @"Black").ToColor());
            _labelFormat = new Lazy<string>(() => evaluator.Evaluate(mapColorScale.LabelFormat, @"#,##0.##"));
            _labelInterval = new Lazy<int>(() => evaluator.Evaluate(mapColorScale.LabelInterval, 1));
            _noDataText = new Lazy<string>(() => evaluator.Evaluate<string>(mapColorScale.NoDataText));
            _rangeGapColor = new Lazy<string>(() => evaluator.Evaluate(mapColorScale.RangeGapColor, "White"));
            // Only the query is cached: OfType and SelectMany are deferred, so each enumeration of
            // Elements walks map.Layers again and reflects the layers present at that time.
            _elements = new Lazy<IEnumerable<IMapColorScaleElement>>(() => CreateElements(map));
        }

        public IMapColorScaleTitle Title => _title.Value;

        public MapLabelBehavior LabelBehavior => _labelBehavior.Value;

        public MapLabelPlacement LabelPlacement => _labelPlacement.Value;

        public bool HideEndLabels => _hideEndLabels.Value;

        public Length TickMarkLength => _tickMarkLength.Value;

        public Color ColorBarBorderColor => _colorBarBorderColor.Value;

        public string LabelFormat => _labelFormat.Value;

        public int LabelInterval => _labelInterval.Value;

        public string NoDataText => _noDataText.Value;

        public string RangeGapColor => _rangeGapColor.Value;

        /// <summary>
        /// Virtual, so a subclass override also changes what EvaluateLabelBehavior sees when
        /// deciding between range and scalar labelling.
        /// </summary>
        public virtual IEnumerable<IMapColorScaleElement> Elements => _elements.Value;

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Requires refactoring")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Requires refactoring")]
        private static IEnumerable<IMapColorScaleElement> CreateElements(IMap map)
        {
            return map.Layers
                .OfType<IMapVectorLayer>()
                .SelectMany(l => l.ColorScaleElements);
        }

        private MapLabelBehavior EvaluateLabelBehavior(PageReportModel.MapColorScale mapColorScale, IExpressionEvaluatorService evaluator)
        {
            // A range is any non-null element not marked scalar; with no such element, including
            // an empty scale, the configured behavior is ignored and ShowMiddleValue is returned.
            var hasRange = Elements.Any(r => r != null && !r.IsScalar);
            if (!hasRange)
                return MapLabelBehavior.ShowMiddleValue;

            // Auto is also the default here and resolves to ShowBorderValue, so labels fall on
            // range borders unless another behavior is set; for example a scale with one range and
            // an unset behavior yields ShowBorderValue.
            var behavior = evaluator.Evaluate(mapColorScale.LabelBehavior, MapLabelBehavior.Auto);
            switch (behavior)
            {
                case MapLabelBehavior.Auto:
                    return MapLabelBehavior.ShowBorderValue;
                default:
                    return behavior;
            }
        }
    }
}
