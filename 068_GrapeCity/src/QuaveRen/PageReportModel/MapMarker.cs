/*
 * Describes a map marker as a MarkerStyle expression, defaulting to None, plus an optional
 * MapMarkerImage, with cloning and expression listing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapMarker : ICloneable
	{
		public const MarkerStyle DefaultMarkerStyle = MarkerStyle.None;

		public MapMarker()
		{
			MapMarkerStyle = MarkerStyle.None.ToString();
		}

		[ExpressionBaseType(typeof(MarkerStyle))]
		[DefaultValue(DefaultMarkerStyle)]
		public ExpressionInfo MapMarkerStyle { get; set; }

		public MapMarkerImage MapMarkerImage { get; set; }

		public object Clone()
		{
			var obj = this;
			// The copy shares the same MapMarkerStyle expression object but gets its own clone of
			// MapMarkerImage when one exists.
			return new MapMarker
			{
				MapMarkerStyle = obj.MapMarkerStyle,
				MapMarkerImage = obj.MapMarkerImage == null ? null : (MapMarkerImage)obj.MapMarkerImage.Clone()
			};
		}

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			var exprs = new[]
			{
				MapMarkerStyle
			};
			// The style expression is always first; image expressions follow only when an image is
			// set.
			return (MapMarkerImage == null) ? exprs : exprs.Concat(MapMarkerImage.GetExpressions());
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
	}
}
