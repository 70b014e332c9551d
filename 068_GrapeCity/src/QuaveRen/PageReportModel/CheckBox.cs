using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a check box that can be used to collect data from a user.
	/// </summary>
	[ResourceDisplayName("CheckBoxDisplayName")]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class CheckBox : TextItem
	{
		public CheckBox()
		{
			// The default checked state is the string form of false, stored as a literal rather
			// than an expression.
			Checked = ExpressionInfo.FromString(false.ToString());
			CheckAlignment = CheckAlignment.MiddleLeft;
		}

		/// <summary>
		/// Specifies the alignment of a check box label.
		/// </summary>
		public CheckAlignment CheckAlignment { get; set; }

		/// <summary>
		///  Identifies the checked state of a check box.
		/// </summary>
		public ExpressionInfo Checked { get; set; }

		/// <summary>
		/// Gets or sets the text in the object.
		/// </summary>
		public ExpressionInfo Text
		{
			get { return base.Value; }
			set { base.Value = value; }
		}

		/// <summary>
		/// The inherited Value is hidden so callers use Text. Both read and write the same base
		/// value.
		/// </summary>
		private new ExpressionInfo Value 
		{
			get { return base.Value; }
			set { base.Value = value; }
		}

		/// <summary>
		/// Returns a list of ExpressionInfo objects that represent the source of data for the report item.
		/// </summary>
		/// <returns>A list of ExpressionInfo objects.</returns>
		public override ExpressionInfo[] GetExpressions() 
		{
			// The base expressions come first, followed by Checked and then Text, so the last two
			// slots always hold these two. Example: 3 base expressions give an array of 5, with
			// Checked at index 3 and Text at index 4.
			ExpressionInfo[] old = base.GetExpressions();
			int newLen = old.Length + 2;
			ExpressionInfo[] result = new ExpressionInfo[newLen];
			old.CopyTo(result, 0);
			result[newLen - 2] = Checked;
			result[newLen - 1] = Text;
			return result;
		}

		#region IValidateable Members
		/// <summary>
		/// Returns the validation results.
		/// </summary>
		/// <param name="context">
		/// The context used to determine what validations to make and what data values come from.
		/// </param>
		/// <returns>The validation results.</returns>
		public override ValidationEntry[] Validate(ValidationContext context) 
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> validationEntries = new List<ValidationEntry>();
			// The checkbox's own expressions are reported before the base TextItem entries.
			ExpressionValidator.AddValidateEntry(Checked, validationEntries, context, "InvalidCheckBoxExpression", new object[] { "CheckBox", "Checked", Checked }, this);
			ExpressionValidator.AddValidateEntry(Text, validationEntries, context, "InvalidCheckBoxExpression", new object[] { "CheckBox", "Text", Text }, this);
			validationEntries.AddRange(base.Validate(context));

			return validationEntries.ToArray();
		}
		#endregion
	}
}
