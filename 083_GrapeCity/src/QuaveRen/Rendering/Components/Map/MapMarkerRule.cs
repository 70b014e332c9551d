/*
 * Builds the list of marker elements for a map marker rule by evaluating each marker definition
 * through the expression evaluator. The list is built lazily the first time Markers is read, and
 * ResolveValues returns the first count of them in definition order. For image-style markers, each
 * element also carries a MapMarkerImage whose settings are evaluated with fixed fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Data;
using QuaveRenMapMarkerRule = GrapeCity.QuaveRen.PageReportModel.MapMarkerRule;
using QuaveRenMapMarker = GrapeCity.QuaveRen.PageReportModel.MapMarker;
using QuaveRenMapMarkerImage = GrapeCity.QuaveRen.PageReportModel.MapMarkerImage;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapMarkerRule : MapAppearanceRule<IMapMarkerRuleElement>
    {
        private readonly Lazy<IItemCollection<IMapMarkerRuleElement>> _markers;

        public MapMarkerRule(QuaveRenMapMarkerRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator, IImageLocator imageLocator)
            : base(rule, elements, evaluator)
        {
            // Lazy defers all evaluation until Markers is first read, then caches the collection;
            // each marker definition produces one MarkerElement, in the same order.
            _markers = Lazy.Expr(() => rule.MapMarkers.Select<QuaveRenMapMarker, IMapMarkerRuleElement>(m => new MarkerElement(m, evaluator, imageLocator)).ToItemCollection());
        }

        public IItemCollection<IMapMarkerRuleElement> Markers => _markers.Value;

        /// <summary>
        /// Take never pads or cycles, so asking for more values than there are markers returns
        /// fewer, e.g. count 5 with 3 markers yields 3 elements.
        /// </summary>
        protected override IEnumerable<IMapMarkerRuleElement> ResolveValues(int count) => Markers.Take(count);

        private sealed class MarkerElement : IMapMarkerRuleElement
        {
            public MarkerElement(QuaveRenMapMarker marker, IExpressionEvaluatorService evaluator, IImageLocator imageLocator)
            {
                // Circle is passed to the evaluator as the default style.
                MarkerStyle = evaluator.Evaluate(marker.MapMarkerStyle, MapMarkerStyle.Circle);
                // MarkerImage is only built for the Image style; for every other style it stays
                // null.
                if (MarkerStyle == MapMarkerStyle.Image)
                {
                    QuaveRenMapMarkerImage image = marker.MapMarkerImage;
                    // The evaluator gets defaults of External source, "Transparent" color and
                    // AutoFit resizing; the MIME type and value are evaluated without defaults.
                    MarkerImage = new MapMarkerImage(
                        imageLocator,
                        evaluator.Evaluate(image.Source, ImageSource.External),
                        evaluator.Evaluate<string>(image.MIMEType),
                        evaluator.Evaluate(image.Value),
                        evaluator.Evaluate(image.TransparentColor, "Transparent"),
                        evaluator.Evaluate(image.ResizeMode, MapImageResizeMode.AutoFit)
                    );
                }
            }

            public MapMarkerStyle MarkerStyle { get; private set; }

            public IMapMarkerImage MarkerImage { get; private set; }
        }
    }
}
