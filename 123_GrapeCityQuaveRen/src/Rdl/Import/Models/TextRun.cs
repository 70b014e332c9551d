using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Import.Models
{
	/* This class describes content text with same styles, also extended with expression as content */
	internal class TextRun
	{
		public Style Style; // Should have only styles available in HTML Read Only RTE

		// This is textrun value, in case there is no complex expressions like Variables, Globals or several fields
		public string Value;

		// This is textrun value generated as Field Name, in case all format contains are one single expression
		public string FieldName;

		public ExpressionInfo FieldExpression;

		/// <summary>
		/// A value starting with "=" and not marked constant becomes a placeholder; label, if
		/// given, wins over a derived field name.
		/// </summary>
		public TextRun(string textrunValue, string label, bool isConst, int index)
		{
			Value = textrunValue;
			FieldName = label;
			if (textrunValue.Trim().StartsWith("=") && !isConst)
			{
				FieldExpression = ExpressionInfo.Parse(textrunValue);
				// For "=Fields!Amount.Value" the name is the text between "!" and the first ".",
				// giving "Amount".
				if (IsOneFieldExpression(textrunValue))
				{
					int startFieldName = textrunValue.IndexOf("!") + 1;
					int endFieldName = textrunValue.IndexOf(".");
					FieldName = FieldName ?? textrunValue.Substring(startFieldName, endFieldName - startFieldName);
				}
				else
				{
					// Other expressions get a name built from the index, e.g. index 2 gives
					// "Expr2".
					FieldName = "Expr" + index;
				}
				// Value is replaced by the placeholder, e.g. "<%Amount/%>".
				Value = "<%" + FieldName + "/%>";

			}
		}

		bool IsOneFieldExpression(string text)
		{
			return text.Trim().StartsWith("=Fields");
		}
	}
}
