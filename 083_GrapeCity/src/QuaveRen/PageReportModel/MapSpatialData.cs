using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the base class for the spatial data of a map.
	/// </summary>
	public abstract class MapSpatialData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapSpatialData"/> class.
		/// </summary>
		protected MapSpatialData()
		{
		}

		/// <summary>
		/// Gets all the expressions on which this object depends.
		/// </summary>
		/// <returns>
		/// A sequence of expressions.
		/// </returns>
		internal abstract IEnumerable<ExpressionInfo> GetExpressions();
	}
}
