namespace GrapeCity.QuaveRen.PageReportModel
{
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.InteropServices;

	/// <summary>
	/// <see cref="CheckBox"/> is a report item displaying a check mark with label text.
	/// </summary>
	/// <remarks>
	/// This class is a model of checkbox item in QuaveRen report and provides all properties which are required for 
	/// representation DDR checkbox item. Checkboxes may be bound with data or static.
	/// </remarks>
	[
		Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.CheckBoxDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner)), 
		ToolboxItem(true),
		ReportsCore.AssemblyResources.ResourceDisplayName(ReportsCore.AssemblyResources.DdrResources.ResourceKey.CheckBoxDisplayName),
		ToolboxBitmap(typeof(ReportsCore.AssemblyResources.DdrResources), "checkbox.bmp"),
		Guid("ff30d263-e117-49c2-bc50-4182622f7348")
	]
	public sealed class CheckBox : TextItem
	{
		/// <summary>
		/// Constructs an instance of CheckBox class.
		/// </summary>
		public CheckBox()
		{
			// A new check box is unchecked: Checked holds the literal "False" expression rather
			// than null, so GetExpressions and Validate see a real expression.
			Checked = ExpressionInfo.FromString(bool.FalseString);
			CheckAlignment = ContentAlignment.MiddleLeft;
		}

		/// <summary>
		/// Gets or sets the alignment for the check mark.
		/// </summary>
		///  <remarks>
		///  Appropriate values are:
		///    <para><see cref="ContentAlignment.TopLeft"/> - Content is vertically aligned at the top, and horizontally aligned on the left</para>.
		///    <para><see cref="ContentAlignment.TopCenter"/> - Content is vertically aligned at the top, and horizontally aligned at the center</para>.
		///    <para><see cref="ContentAlignment.TopRight"/> - Content is vertically aligned at the top, and horizontally aligned on the right</para>.
		///    <para><see cref="ContentAlignment.MiddleLeft"/> - Content is vertically aligned in the middle, and horizontally aligned on the left</para>.
		///    <para><see cref="ContentAlignment.MiddleCenter"/> - Content is vertically aligned in the middle, and horizontally aligned at the center</para>.
		///    <para><see cref="ContentAlignment.MiddleRight"/> - Content is vertically aligned in the middle, and horizontally aligned on the right</para>.
		///    <para><see cref="ContentAlignment.BottomLeft"/> - Content is vertically aligned at the bottom, and horizontally aligned on the left</para>.
		///    <para><see cref="ContentAlignment.BottomCenter"/> - Content is vertically aligned at the bottom, and horizontally aligned at the center</para>.
		///    <para><see cref="ContentAlignment.BottomRight"/> - Content is vertically aligned at the bottom, and horizontally aligned on the right</para>.
		///  </remarks>
		public ContentAlignment CheckAlignment { get; set; }

		/// <summary>
		/// Gets or sets the expression whose value determines if the <see cref="CheckBox"/> is checked.
		/// </summary>
		public ExpressionInfo Checked { get; set; }

		/// <summary>
		/// Gets or sets the label text of the <see cref="CheckBox"/>.
		/// </summary>
		public ExpressionInfo Text
		{
			get { return Value; }
			set { Value = value; }
		}

		/// <summary>
		/// Hides the inherited Value so callers reach the label only through Text; both read and
		/// write the same base.Value slot.
		/// </summary>
		private new ExpressionInfo Value
		{
			get { return base.Value; }
			set { base.Value = value; }
		}

		/// <summary>
		/// Retrieves all the expressions of all members of a CheckBox object.
		/// </summary>
		/// <returns>An array of expressions.</returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// The result is the base expressions followed by Checked, then Text, in that order.
			// With three base expressions the array has five entries, Checked at index 3 and Text
			// at index 4.
			ExpressionInfo[] textItemExpressions = base.GetExpressions();
			int length = textItemExpressions.Length + 2;
			ExpressionInfo[] expressions = new ExpressionInfo[length];

			textItemExpressions.CopyTo(expressions, 0);
			expressions[length - 2] = Checked;
			// Text is the same object as base.Value, so it may appear twice if the base list
			// already includes Value.
			expressions[length - 1] = Text;

			return expressions;
		}

		/// <summary>
		/// Validates a report item.
		/// </summary>
		/// <param name="context">Validation context with report definition object model and report path.</param>
		/// <returns>Array containing all bad items within report item.</returns>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");

			var errorList = new List<ValidationEntry>();

			// Checked and Text are checked first, so their entries come before the ones the base
			// item reports.
			ContextualValidationTools.CheckIfExpressionIsBad(Checked, errorList, context, DdrResources.ResourceKey.ElementWrongExpression, new object[] { "CheckBox", "Checked", Checked }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Text, errorList, context, DdrResources.ResourceKey.ElementWrongExpression, new object[] { "CheckBox", "Text", Text }, this);

			// The base item's entries are appended after this item's own entries.
			errorList.AddRange(base.Validate(context));

			return errorList.ToArray();
		}
	}
}
