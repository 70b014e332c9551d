using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Details options depend on Group type. 
	/// Detail of Group type None:
	/// Sort=None or Descending or Ascending, ExcludeNulls=true or false
	/// Sort=Ascending or Descending, SortingField=field name , ExcludeNulls=true or false
	/// Sort=Ascending or Descending, SortingField=field name , SortingAggregate=none or sum or mean or min or max , ExcludeNulls=true or false
	///
	/// Detail of Group types Cluster or Stack
	/// Sort=None or Descending or Ascending, ExcludeNulls=true or false
	/// Sort=Ascending or Descending, SortingField=field name , SortingAggregate=none or sum or mean or min or max , ExcludeNulls=true or false
	/// </summary>
	public class DetailEncoding : Encoding
	{
		/// <summary>
		/// How detail values are grouped; the summary above lists which sort options go with each
		/// group type.
		/// </summary>
		public enum GroupType
		{
			None,
			Cluster,
			Stack
		}

		/// <summary>
		/// Whether null values are left out of the detail.
		/// </summary>
		public bool ExcludeNulls { get; set; }

		public GroupType Group { get; set; }
		public SortType Sort { get; set; }
		/// <summary>
		/// Starts as an empty expression, which PlotEncodings.GetExpressions filters out.
		/// </summary>
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SortingField { get; set; } = ExpressionInfo.EmptyString;
		/// <summary>
		/// Aggregate applied to SortingField when sorting; per the summary it applies alongside
		/// Sort and SortingField.
		/// </summary>
		public AggregateType SortingAggregate { get; set; }
	}
}
