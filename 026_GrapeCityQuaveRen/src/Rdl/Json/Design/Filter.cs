/*
 * One filter condition: an expression, an optional operator and a collection of value expressions,
 * plus a free Type string.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	class Filter
	{
		public string Type { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo FilterExpression { get; set; }
		public PageReportModel.FilterOperator? Operator { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfoCollection FilterValues { get; set; }
	}
}
