/*
 * Design-time input field that can be either a text input or a check box, with the settings for
 * both kinds side by side in one class.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	internal enum InputType
	{
		Text,
		CheckBox
	}

	internal enum CheckStyle
	{
		Check,
		Circle,
		Cross,
		Diamond,
		Square,
		Star
	}

	/// <summary>
	/// Nothing ties the settings to InputType: check box properties can be set on a text input, and
	/// text properties on a check box.
	/// </summary>
	sealed class InputField : ReportItem
	{
		public override string Type => "inputfield";
		public InputType? InputType { get; set; }
		public bool? Readonly { get; set; }
		public bool? Required { get; set; }
		public string FieldName { get; set; }
		public int? MaxLength { get; set; }
		public bool? Multiline { get; set; }
		public bool? Password { get; set; }
		public bool? SpellCheck { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		// check box props
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Checked { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo CheckSize { get; set; }
		public CheckStyle? CheckStyle { get; set; }
	}
}
