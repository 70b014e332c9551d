using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A point template that also carries a single marker; the marker may be null.
	/// </summary>
	public sealed class MapMarkerTemplate : MapPointTemplate
	{
		public MapMarkerTemplate()
		{
		}

        public MapMarker MapMarker { get; set; }
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			var properties = this;
			// Unlike Size and LabelPlacement, which share their expression instances, the marker
			// is cloned so the copy can be edited on its own; a null marker stays null.
			return new MapMarkerTemplate
			{
				Size = properties.Size,
				LabelPlacement = properties.LabelPlacement,
                MapMarker = properties.MapMarker == null ? null : (MapMarker)properties.MapMarker.Clone()
            };
        }

		/// <summary>
		/// Template expressions come first, followed by the marker's expressions when a marker is
		/// set.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
            var expressions = base.GetExpressions();
            if (MapMarker != null)
                expressions = expressions.Concat(MapMarker.GetExpressions());
            
            return expressions;
        }
	}
}
