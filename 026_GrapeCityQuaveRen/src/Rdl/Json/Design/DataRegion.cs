/*
 * Shared base for data-bound items. Its constructor starts every derived region with no filters
 * and an empty parameter collection, while DataSetName, PageBreak, NoRowsMessage and PageName stay
 * null.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	abstract class DataRegion : ReportItem
	{
		protected DataRegion()
		{
			Filters = new Filter[0];
			DataSetParameters = new PageReportModel.ParameterCollection();
		}

		public string DataSetName { get; set; }
		public PageReportModel.BreakLocation? PageBreak { get; set; }
		public bool? NewSection { get; set; }
		public Filter[] Filters { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo NoRowsMessage { get; set; }
		public PageReportModel.ParameterCollection DataSetParameters { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo PageName { get; set; }
	}
}
