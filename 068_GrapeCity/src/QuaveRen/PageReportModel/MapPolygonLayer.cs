using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a layer of map polygons overlaid on the map.
	/// </summary>
	public sealed class MapPolygonLayer : MapVectorLayer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapPolygonLayer"/> class.
		/// </summary>
		public MapPolygonLayer()
		{
			// The constructor creates every member, including a second template and a second rule
			// set for the center points of the polygons.
			MapPolygons = new List<MapPolygon>();
			MapPolygonTemplate = new MapPolygonTemplate();
			MapPolygonRules = new MapPolygonRules();

			MapCenterPointTemplate = new MapMarkerTemplate();
			MapCenterPointRules = new MapPointRules();
		}

		/// <summary>
		/// Gets or sets a template that is used to draw the polygons in this layer.
		/// </summary>
		public MapPolygonTemplate MapPolygonTemplate { get; set; }

		/// <summary>
		/// Gets or sets a collection of rules applied to the polygons in this layer.
		/// </summary>
		public MapPolygonRules MapPolygonRules { get; set; }

		/// <summary>
		/// Gets or sets a template used to draw the center point of this polygon. 
		/// </summary>
		public MapMarkerTemplate MapCenterPointTemplate { get; set; }

		/// <summary>
		/// Gets or sets the collection of rules applied to the center points in this layer.
		/// </summary>
		public MapPointRules MapCenterPointRules { get; set; }

		/// <summary>
		/// Gets the collection of polygons in this layer.
		/// </summary>
		public IList<MapPolygon> MapPolygons { get; private set; }

		/// <summary>
		/// Gets the collection of elements of the current map layer.
		/// </summary>
		public override IEnumerable<MapSpatialElement> Elements => MapPolygons.Cast<MapSpatialElement>();

        #region static
        /// <summary>
        /// Order is base layer, polygon color rule, polygon template, center point template, center
        /// point rules, then each polygon in list order.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var expressions = base.GetExpressions();

			// Unlike the other members, MapPolygonRules is dereferenced without a null check.
			// Assigning null to it makes this method throw when the sequence is enumerated.
			if (MapPolygonRules.MapColorRule != null)
				expressions = expressions.Concat(MapPolygonRules.MapColorRule.GetExpressions());

			if (MapPolygonTemplate != null)
				expressions = expressions.Concat(MapPolygonTemplate.GetExpressions());

			if (MapCenterPointTemplate != null)
				expressions = expressions.Concat(MapCenterPointTemplate.GetExpressions());

			if (MapCenterPointRules != null)
				expressions = expressions.Concat(MapCenterPointRules.GetExpressions());

			expressions = expressions.Concat(MapPolygons.SelectMany(mp => mp.GetExpressions()));
			return expressions;
		}
        #endregion
	}
}
