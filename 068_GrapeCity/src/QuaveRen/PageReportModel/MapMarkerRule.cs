/*
 * A map appearance rule that owns a marker list and reports the expressions of every marker
 * together with its own.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class MapMarkerRule : MapAppearanceRule
    {
        private readonly IList<MapMarker> _markers = new List<MapMarker>();

        public MapMarkerRule()
        {
        }

        public IList<MapMarker> MapMarkers => _markers;

        /// <summary>
        /// The base rule's expressions come first, then each marker's in list order; an empty list
        /// adds nothing.
        /// </summary>
        public override IEnumerable<ExpressionInfo> GetExpressions() =>
            base.GetExpressions().Concat(_markers.SelectMany(m => m.GetExpressions()));
    }
}
