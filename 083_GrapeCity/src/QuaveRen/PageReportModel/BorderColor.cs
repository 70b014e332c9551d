/*
 * Holds per-side border color expressions plus a Default, each typed as Color through
 * ExpressionBaseType and starting at "Inherit". The setters store any value without checks, so
 * every check waits for Validate. Validate runs the same bad-expression test on all five and
 * collects the findings.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Reporting;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class BorderColor : IValidateable, ICloneable
	{
		private ExpressionInfo _default = (ExpressionInfo)"Inherit";

		private ExpressionInfo _left = (ExpressionInfo)"Inherit";

		private ExpressionInfo _right = (ExpressionInfo)"Inherit";

		private ExpressionInfo _top = (ExpressionInfo)"Inherit";

		private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

		public BorderColor()
		{
		}

		/// <summary>
		/// Copies all five expressions into a new instance by direct assignment, with no per-field
		/// clone call.
		/// </summary>
		object ICloneable.Clone()
		{
			var result = new BorderColor();
			result._default = this._default;
			result._left = this._left;
			result._right = this._right;
			result._top = this._top;
			result._bottom = this._bottom;
			return result;
		}

		/// <summary>
		/// Unlike BorderStyle and BorderWidth, these setters accept any expression, including null;
		/// problems only surface through Validate.
		/// </summary>
		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Default
		{
			get => this._default;
			set => this._default = value;
		}

		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Left
		{
			get => this._left;
			set => this._left = value;
		}

		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Right
		{
			get => this._right;
			set => this._right = value;
		}

		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Top
		{
			get => this._top;
			set => this._top = value;
		}

		[ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Bottom
		{
			get => this._bottom;
			set => this._bottom = value;
		}

		/// <summary>
		/// Throws on a null context, then checks Default, Bottom, Top, Left and Right in that
		/// order. Any entries appear in that order in the returned array, which is empty when no
		/// check adds anything.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			var result = new ArrayList();
			// Each call gets the class name, the member name and the expression as message
			// arguments, for example BorderColor, Default and the current Default value.
			ContextualValidationTools.CheckIfExpressionIsBad(Default,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderColor", "Default", Default }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Bottom,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderColor", "Bottom", Bottom }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Top,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderColor", "Top", Top }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Left,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderColor", "Left", Left }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Right,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderColor", "Right", Right }, this);
			return (ValidationEntry[])result.ToArray(typeof(ValidationEntry));
		}
	}
}
