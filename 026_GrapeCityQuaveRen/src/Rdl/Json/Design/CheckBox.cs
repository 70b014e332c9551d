/*
 * Design-time check box item: a text expression, a Checked expression and an optional alignment,
 * on top of the common report item settings.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class CheckBox : ReportItem
	{
		public override string Type => "checkbox";
		public PageReportModel.DataElementStyle? DataElementStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Text { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Checked { get; set; }
		public PageReportModel.CheckAlignment? CheckAlignment { get; set; }
	}
}
