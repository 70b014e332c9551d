using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the properties of the map spatial data region.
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
		/// Gets or sets the spatial source data of the spatial map.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo VectorData { get; set; }

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Always yields exactly one entry, even when VectorData is null.
			yield return VectorData;
        }
	}
}
