using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a spatial data set from the report model that a map uses.
	/// </summary>
	public sealed class MapSpatialDataSet : MapSpatialData
	{
		/// <summary>
		/// The list is read-only as a reference but mutable in its contents. It is the same
		/// instance that MapFieldNames returns.
		/// </summary>
		private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

		/// <summary>
		/// Initializes a new instance of the <see cref="MapSpatialDataSet"/> class.
		/// </summary>
		public MapSpatialDataSet()
		{
		}

		/// <summary>
		/// Gets or sets an expression that computes the name of the data set that contains the spatial element identifiers.
		/// </summary>
		/// <value>
		/// An expression that computes the name of the data set that contains the spatial element identifiers.
		/// </value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo DataSetName { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the name of the field in the specified <see cref="DataSetName"/>
		/// that contains the spatial element identifiers.
		/// </summary>
		/// <value>
		/// An expression that computes the name of the field in the specified <see cref="DataSetName"/>
		/// that contains the spatial element identifiers.
		/// </value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo SpatialField { get; set; }

		/// <summary>
		/// Gets the field abbreviation names for the map spatial element identifiers. 
		/// </summary>
		public IList<ExpressionInfo> MapFieldNames
		{
			// Callers fill in field names through this getter, and each entry is an expression in
			// its own right.
			get { return _mapFieldNames; }
		}

		/// <summary>
		/// Gets all the expressions on which this object depends.
		/// </summary>
		/// <returns>
		/// A sequence of expressions.
		/// </returns>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The order is fixed: the data set name first, then the spatial field, then each field
			// name. Unset properties are yielded as null.
			yield return DataSetName;
			yield return SpatialField;

			// This reads the backing field directly, which gives the same contents as
			// MapFieldNames. Enumerating it lazily while the list is being edited throws an
			// exception.
			foreach (var item in _mapFieldNames)
				yield return item;
		}
	}
}
