/*
 * Supplies the marker appearances a map marker rule can assign, evaluating each marker definition
 * of the rule against the given evaluator. The marker list is built lazily on first use of Markers
 * and then reused, and ResolveValues hands out the first requested number of markers in definition
 * order. Each marker evaluates its style, and only for image markers its image settings, when it
 * is constructed.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using PM = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapMarkerRule : MapAppearanceRule<IMapMarkerRuleElement>
    {
        private sealed class MarkerElement : IMapMarkerRuleElement
        {
            /// <summary>
            /// Style defaults to Circle when the expression gives no value; for any style other
            /// than Image, MarkerImage stays null, so it is non-null only for image markers.
            /// </summary>
            public MarkerElement(PM.MapMarker marker, IExpressionEvaluatorService evaluator, IMapImageLocator imageLocator)
            {
                MarkerStyle = evaluator.Evaluate(marker.MapMarkerStyle, MapMarkerStyle.Circle);
                if (MarkerStyle == MapMarkerStyle.Image)
                {
                    var markerImage = marker.MapMarkerImage;
                    // Unset image properties fall back to the default image source, a transparent
                    // color of "Transparent" and AutoFit resizing.
                    MarkerImage = new MapMarkerImage(
                        imageLocator,
                        evaluator.Evaluate(markerImage.Source, default(PM.ImageSource)),
                        evaluator.Evaluate<string>(markerImage.MIMEType),
                        evaluator.Evaluate(markerImage.Value),
                        evaluator.Evaluate(markerImage.TransparentColor, "Transparent"),
                        evaluator.Evaluate(markerImage.ResizeMode, MapImageResizeMode.AutoFit));
                }
            }

            public MapMarkerStyle MarkerStyle { get; private set; }

            public IMapMarkerImage MarkerImage { get; private set; }
        }

        private readonly Lazy<IItemCollection<IMapMarkerRuleElement>> _markers;

        public MapMarkerRule(PM.MapMarkerRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator, IMapImageLocator imageLocator) : base(rule, elements, evaluator)
        {
            _markers = new Lazy<IItemCollection<IMapMarkerRuleElement>>(() =>
            {
                return rule.MapMarkers.Select(m => new MarkerElement(m, evaluator, imageLocator) as IMapMarkerRuleElement).ToItemCollection();
            });
        }

        public IItemCollection<IMapMarkerRuleElement> Markers => _markers.Value;

        /// <summary>
        /// Returns fewer than count markers when the rule defines fewer; Take never pads.
        /// </summary>
        protected override IEnumerable<IMapMarkerRuleElement> ResolveValues(int count)
        {
            return Markers.Take(count);
        }
    }
}
