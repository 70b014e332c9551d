using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the base class for the Map <see cref="MapSpatialDataRegion"/> and <see cref="MapShapefile"/> classes.
	/// </summary>
	public abstract class MapSpatialData
	{
		/// <summary>
		/// Gets the expressions used in the spatial data region.
		/// </summary>
		/// <returns>An expression of <see cref="ExpressionInfo"/> type.</returns>
		internal abstract IEnumerable<ExpressionInfo> GetExpressions();
	}
}
