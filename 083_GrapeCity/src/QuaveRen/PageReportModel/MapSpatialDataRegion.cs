using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a spatial data region in a map.
	/// </summary>
	public sealed class MapSpatialDataRegion : MapSpatialData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapSpatialDataRegion"/> class.
		/// </summary>
		public MapSpatialDataRegion()
		{
		}

		/// <summary>
		/// Gets or sets an expression for the base 64 encoded string that contains the spatial data region.
		/// </summary>
		/// <value>
		/// An expression for the base 64 encoded string that contains the spatial data region.
		/// </value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo VectorData { get; set; }

		/// <summary>
		/// Gets all the expressions on which this object depends.
		/// </summary>
		/// <returns>
		/// A sequence of expressions.
		/// </returns>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// This is the only expression the region yields, and it is yielded even when
			// VectorData has not been set and is still null.
			yield return VectorData;
		}
	}
}
