using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.PageReportModel;
using MapMarkerStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapMarkerStyle;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Legend values of a marker rule: each marker definition of the rule becomes one legend value,
    /// in the rule's order.
    /// </summary>
    internal sealed class MapMarkerCollection2 : MapRule<ILegendValue>
    {
        readonly Lazy<IItemCollection<ILegendValue>> _markers;

        public MapMarkerCollection2(MapMarkerRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator, IMapImageLocator imageLocator)
            : base(rule, elements, evaluator)
        {
            // Marker items are built on first access to Markers, so expressions are evaluated and
            // image locators are created only if the markers are actually used.
            _markers = new Lazy<IItemCollection<ILegendValue>>(() => rule.MapMarkers.Select<MapMarker, ILegendValue>(m => new MarkerItem(m, evaluator, imageLocator)).ToItemCollection());
        }

        public IItemCollection<ILegendValue> Markers => _markers.Value;

        protected override IEnumerable<ILegendValue> CreateValues(int count)
        {
            // When the rule asks for more values than there are markers, Take returns only the
            // markers that exist, so the result can be shorter than count.
            return Markers.Take(count);
        }

        private sealed class MarkerItem : ILegendValue
        {
            /// <summary>
            /// A marker that evaluates to no style is drawn as a circle; image settings are read
            /// only for the Image style, so MarkerImage stays null for every other style.
            /// </summary>
            public MarkerItem(MapMarker marker, IExpressionEvaluatorService evaluator, IMapImageLocator imageLocator)
            {
                MarkerStyle = evaluator.Evaluate(marker.MapMarkerStyle, MapMarkerStyle.Circle);
                if (MarkerStyle == MapMarkerStyle.Image)
                {
                    var img = marker.MapMarkerImage;
                    // Image defaults when an expression yields nothing: external source,
                    // transparent colour "Transparent", AutoFit resize.
                    MarkerImage = new LazyMarkerImage(imageLocator, 
                        evaluator.Evaluate(img.Source, ImageSource.External), 
                        evaluator.Evaluate<string>(img.MIMEType), 
                        evaluator.Evaluate(img.Value), 
                        evaluator.Evaluate(img.TransparentColor, "Transparent"), 
                        evaluator.Evaluate(img.ResizeMode, MapImageResizeMode.AutoFit));
                }
            }

            public MapMarkerStyle MarkerStyle { get; private set; }

            public IMapMarkerImage MarkerImage { get; private set; }
        }
    }
}
