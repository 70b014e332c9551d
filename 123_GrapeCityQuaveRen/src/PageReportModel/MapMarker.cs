/*
 * Describes a map marker: a style expression that starts as None, and an optional image for the
 * marker. Clone and GetExpressions both treat the image as optional and copy or list it only when
 * it is set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapMarker : System.ICloneable
    {
        public MapMarker()
        {
            // ToString on the enum constant gives the text "None" that the expression holds.
            MapMarkerStyle = (ExpressionInfo)DefaultMarkerStyle.ToString();
        }

        [ExpressionBaseType(typeof(MarkerStyle))]
        [DefaultValue(DefaultMarkerStyle)]
        public ExpressionInfo MapMarkerStyle { get; set; }
        public MapMarkerImage MapMarkerImage { get; set; }

        public enum MarkerStyle
        {
            None,
            Rectangle,
            Circle,
            Diamond,
            Triangle,
            Trapezoid,
            Star,
            Wedge,
            Pentagon,
            PushPin,
            Image
        }

        public const MarkerStyle DefaultMarkerStyle = MarkerStyle.None;

        /// <summary>
        /// The copy shares the style expression instance but gets its own cloned image, so setting
        /// properties on the copy's image leaves this marker's image unchanged.
        /// </summary>
        public object Clone()
        {
            var t = this;
            return new MapMarker
            {
                MapMarkerStyle = t.MapMarkerStyle,
                MapMarkerImage = t.MapMarkerImage == null ? null : (MapMarkerImage)t.MapMarkerImage.Clone(),
            };
        }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The style comes first, followed by the image's five expressions when an image is
            // set.
            var result = new[] { MapMarkerStyle }.AsEnumerable();
            if (MapMarkerImage != null)
            {
                result = result.Concat(MapMarkerImage.GetExpressions());
            }

            return result;
        }
    }
}
