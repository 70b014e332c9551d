using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the Esri shape file for a map.
	/// </summary>
	/// <remarks>
	/// For more information about the shape file, see http://www.esri.com/library/whitepapers/pdfs/shapefile.pdf.
	/// </remarks>
	public sealed class MapShapefile : MapSpatialData
	{
		/// <summary>
		/// The list is created once and is only exposed through a getter, so callers change its
		/// contents but can never replace it.
		/// </summary>
		private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

		/// <summary>
		/// Initializes a new instance of the <see cref="MapShapefile"/> class.
		/// </summary>
		public MapShapefile()
		{
		}

		/// <summary>
		/// Gets or sets an expression that computes the name of the <i>.shp</i> file.
		/// </summary>
		/// <value>
		/// An expression that computes the name of the <i>.shp</i> file.
		/// </value>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Source { get; set; }

		/// <summary>
		/// Gets the names of the shape fields in the shape file.
		/// </summary>
		public IList<ExpressionInfo> MapFieldNames
		{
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
			// Source is yielded even when it is null, so anyone consuming this sequence has to
			// tolerate null items.
			yield return Source;

			// Field names are yielded lazily, so adding to or removing from the list while the
			// sequence is being enumerated raises an exception.
			foreach (var item in MapFieldNames)
				yield return item;
		}
	}
}
