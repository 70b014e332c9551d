/*
 * Design-time shapes for two report items: a bullet whose appearance and data are almost entirely
 * expressions, and a formatted-text item that carries HTML plus mail-merge field definitions.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	/// <summary>
	/// Apart from ShowLabels, every setting is an expression, including colors, widths and font
	/// settings, so nothing is checked or converted here. The properties after the Data marker hold
	/// the data side: Value, TargetValue, BestValue, WorstValue, Interval and two range boundaries.
	/// </summary>
	sealed class Bullet : ReportItem
	{
		public override string Type => "bullet";
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LabelFormat { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LabelFontFamily { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LabelFontSize { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LabelFontStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LabelFontColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Orientation { get; set; }
		public bool? ShowLabels { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TargetShape { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TargetLineColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TargetLineWidth { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TickMarks { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TicksLineColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TicksLineWidth { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo ValueColor { get; set; }
		// Data           
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo BestValue { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Interval { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Range1Boundary { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Range2Boundary { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo TargetValue { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo WorstValue { get; set; }
	}

	/// <summary>
	/// Html is an expression, MailMergeFields reuses the model's custom property definitions, and
	/// EncodeMailMergeFields is a separate nullable flag.
	/// </summary>
	sealed class FormattedText : ReportItem
	{
		public override string Type => "formattedtext";
		public bool? EncodeMailMergeFields { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Html { get; set; }
		public PageReportModel.CustomPropertyDefinition[] MailMergeFields { get; set; }
	}
}
