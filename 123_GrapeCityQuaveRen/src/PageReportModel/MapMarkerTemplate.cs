using System.Linq;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Point template that adds a marker to the size and label settings of MapPointTemplate.
    /// </summary>
    public sealed class MapMarkerTemplate : MapPointTemplate
    {
        public MapMarkerTemplate()
        {
        }

        public MapMarker MapMarker { get; set; }

        /// <summary>
        /// Size and LabelPlacement are shared with the copy, while the marker is deep cloned; other
        /// base settings are not copied.
        /// </summary>
        public override object Clone()
        {
            var t = this;
            return new MapMarkerTemplate
            {
                Size = t.Size,
                LabelPlacement = t.LabelPlacement,
                MapMarker = t.MapMarker == null ? null : (MapMarker)t.MapMarker.Clone(),
            };
        }

        /// <summary>
        /// Base expressions first; marker expressions follow only when a marker is set.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var result = base.GetExpressions();
            if (MapMarker != null)
            {
                result = result.Concat(MapMarker.GetExpressions());
            }

            return result;
        }
    }
}
