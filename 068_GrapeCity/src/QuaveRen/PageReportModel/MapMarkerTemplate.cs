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
			var properties = (MapMarkerTemplate)MemberwiseClone();
			// Unlike Size, LabelPlacement and the base template's expressions, which share their
			// expression instances, the Style and the marker are cloned so the copy can be edited on
			// its own; a null marker stays null.
			if (Style != null)
				properties.Style = (Style)((System.ICloneable)Style).Clone();
            properties.MapMarker = MapMarker == null ? null : (MapMarker)MapMarker.Clone();
            return properties;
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
