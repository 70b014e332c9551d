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
        /// Size, LabelPlacement and the base settings are shared with the copy, while the Style and
        /// the marker are deep cloned.
        /// </summary>
        public override object Clone()
        {
            var t = (MapMarkerTemplate)MemberwiseClone();
            t.Style = Style?.Clone();
            t.MapMarker = MapMarker == null ? null : (MapMarker)MapMarker.Clone();
            return t;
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
