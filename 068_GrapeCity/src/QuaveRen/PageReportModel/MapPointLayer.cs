using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a layer of points overlaid on the map. 
	/// </summary>
	public sealed class MapPointLayer : MapVectorLayer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapPointLayer"/> class.
		/// </summary>
		public MapPointLayer()
		{
			// The constructor fills every member, but the template and rules setters accept null
			// later, so GetExpressions checks them. MapPoints cannot be replaced from outside this
			// class, so it is read without a null check.
			MapPoints = new List<MapPoint>();
			MapPointTemplate = new MapMarkerTemplate();
			MapPointRules = new MapPointRules();
		}

		/// <summary>
		/// Gets or sets a template that is used to draw the points in this layer.
		/// </summary>
		public MapMarkerTemplate MapPointTemplate { get; set; }

		/// <summary>
		/// Gets or sets a set of rules that are applied to the points in this layer.
		/// </summary>
		public MapPointRules MapPointRules { get; set; }

		/// <summary>
		/// Gets a collection of points in this layer.
		/// </summary>
		public IList<MapPoint> MapPoints { get; private set; }

		/// <summary>
		/// Gets the collection of elements of the current map layer.
		/// </summary>
		public override IEnumerable<MapSpatialElement> Elements => MapPoints.Cast<MapSpatialElement>();

	    #region Static
	    /// <summary>
	    /// Order is base layer, template, rules, then each point in list order.
	    /// </summary>
	    internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var expressions = base.GetExpressions();

			if (MapPointTemplate != null)
				expressions = expressions.Concat(MapPointTemplate.GetExpressions());

			if (MapPointRules != null)
				expressions = expressions.Concat(MapPointRules.GetExpressions());

			expressions = expressions.Concat(MapPoints.SelectMany(p => p.GetExpressions()));
			return expressions;
		}
        #endregion
	}
}
