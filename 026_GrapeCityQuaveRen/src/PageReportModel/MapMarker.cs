/*
 * Describes a map marker as a style expression that starts at None, plus an optional marker image.
 * Clone builds a new marker that shares the style expression object and clones the image when
 * there is one. GetExpressions returns the style first, then the image's expressions when an image
 * is set.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapMarker : System.ICloneable
	{
		public const MarkerStyle DefaultMarkerStyle = MarkerStyle.None;

		public MapMarker()
		{
			MapMarkerStyle = DefaultMarkerStyle.ToString();
		}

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

		[ExpressionBaseType(typeof(MarkerStyle))]
		[DefaultValue(DefaultMarkerStyle)]
		public ExpressionInfo MapMarkerStyle { get; set; }

		public MapMarkerImage MapMarkerImage { get; set; }

		public object Clone()
		{
			// The constructor sets the default style, which the next line then replaces with the
			// original's expression object.
			MapMarker copy = new MapMarker();
			copy.MapMarkerStyle = MapMarkerStyle;
			// A null image stays null; otherwise the copy gets a cloned image instead of sharing
			// the original's.
			copy.MapMarkerImage = MapMarkerImage == null ? null : (MapMarkerImage)MapMarkerImage.Clone();
			return copy;
		}

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			var iterator = new[] { MapMarkerStyle}.AsEnumerable();
			if (MapMarkerImage != null)
				iterator = iterator.Concat(MapMarkerImage.GetExpressions());
			return iterator;
		}
	}
}
