/*
 * A marker appearance rule that keeps a list of markers and adds their expressions, in list order,
 * after those of the base appearance rule.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// ToolboxItem(false) keeps this type out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapMarkerRule : MapAppearanceRule
    {
        private readonly IList<MapMarker> _markers = new List<MapMarker>();

        public MapMarkerRule()
        {
        }

        /// <summary>
        /// There is no setter, so the list instance stays fixed and markers are added to or removed
        /// from it.
        /// </summary>
        public IList<MapMarker> MapMarkers => _markers;

        public override IEnumerable<ExpressionInfo> GetExpressions()
        {
            return base.GetExpressions().Concat(_markers.SelectMany(m => m.GetExpressions()));
        }
    }
}
