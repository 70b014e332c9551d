/*
 * Design-time text box: growth flags, a value expression, and optional toggle-image and user-sort
 * settings.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class ToggleImage
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo InitialState { get; set; }
	}

	/// <summary>
	/// SortExpression is an expression, while its scope and target are plain name strings.
	/// </summary>
	sealed class UserSort
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SortExpression { get; set; }
		public string SortExpressionScope { get; set; }
		public string SortTarget { get; set; }
	}

	sealed class TextBox : ReportItem
	{
		public override string Type => "textbox";
		public bool? CanGrow { get; set; }
		public bool? CanShrink { get; set; }
		public PageReportModel.DataElementStyle? DataElementStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		public ToggleImage ToggleImage { get; set; }
		public UserSort UserSort { get; set; }
	}
}
