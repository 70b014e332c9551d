/*
 * Holds per-side border width expressions plus a Default, each starting at "Inherit". Every setter
 * passes a non-inherited value to ValidateLength with the shared bounds of 0.25pt and 20pt before
 * storing it, while an inherited value is stored unchecked. Validate then runs the same
 * bad-expression check on all five and gathers the results.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Reporting;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class BorderWidth : IValidateable, ICloneable
	{
		/// <summary>
		/// Lower and upper bounds handed to every ValidateLength call. A width such as 10pt lies
		/// between them, while 0.1pt or 30pt falls outside.
		/// </summary>
		private static readonly Length Min = new Length("0.25pt");

		private static readonly Length Max = new Length("20pt");

		private ExpressionInfo _default = (ExpressionInfo)"Inherit";

		private ExpressionInfo _left = (ExpressionInfo)"Inherit";

		private ExpressionInfo _right = (ExpressionInfo)"Inherit";

		private ExpressionInfo _top = (ExpressionInfo)"Inherit";

		private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

		public BorderWidth()
		{
		}

		/// <summary>
		/// Copies all five expressions into a new instance by direct assignment, with no per-field
		/// clone call.
		/// </summary>
		object ICloneable.Clone()
		{
			var result = new BorderWidth();
			result._default = this._default;
			result._left = this._left;
			result._right = this._right;
			result._top = this._top;
			result._bottom = this._bottom;
			return result;
		}

		public ExpressionInfo Default
		{
			get => this._default;
			set
			{
				// The range check runs before the assignment, so if ValidateLength throws, Default
				// keeps its previous expression; Left, Right, Top and Bottom repeat this pattern.
				if (!value.IsInheritedValue())
					ValidationUtils.ValidateLength(value, Min, Max);
				this._default = value;
			}
		}

		public ExpressionInfo Left
		{
			get => this._left;
			set
			{
				if (!value.IsInheritedValue())
					ValidationUtils.ValidateLength(value, Min, Max);
				this._left = value;
			}
		}

		public ExpressionInfo Right
		{
			get => this._right;
			set
			{
				if (!value.IsInheritedValue())
					ValidationUtils.ValidateLength(value, Min, Max);
				this._right = value;
			}
		}

		public ExpressionInfo Top
		{
			get => this._top;
			set
			{
				if (!value.IsInheritedValue())
					ValidationUtils.ValidateLength(value, Min, Max);
				this._top = value;
			}
		}

		public ExpressionInfo Bottom
		{
			get => this._bottom;
			set
			{
				if (!value.IsInheritedValue())
					ValidationUtils.ValidateLength(value, Min, Max);
				this._bottom = value;
			}
		}

		/// <summary>
		/// Throws on a null context, then checks Default, Bottom, Top, Left and Right in that
		/// order. The entries go into an ArrayList that is cast to a ValidationEntry array at the
		/// end.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			var result = new ArrayList();
			// Each message gets the class name, the member name and the current expression, for
			// example BorderWidth, Default and the Default value. The resource key is fully
			// qualified because this file has no using directive for DdrResources.
			ContextualValidationTools.CheckIfExpressionIsBad(Default,
				result, context, GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderWidth", "Default", Default }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Bottom,
				result, context, GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderWidth", "Bottom", Bottom }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Top,
				result, context, GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderWidth", "Top", Top }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Left,
				result, context, GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderWidth", "Left", Left }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Right,
				result, context, GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderWidth", "Right", Right }, this);
			return (ValidationEntry[])result.ToArray(typeof(ValidationEntry));
		}
	}
}
