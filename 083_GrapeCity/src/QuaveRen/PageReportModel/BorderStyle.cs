/*
 * Holds per-side border drawing style expressions plus a Default, each starting at "Inherit".
 * Every setter routes the value through ValidateValue before storing it, so a non-inherited value
 * is checked against BorderDrawingStyle and three extra names. Validate then runs a bad-expression
 * check on all five and collects the findings in a generic list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Reporting;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class BorderStyle : IValidateable, ICloneable
	{
		/// <summary>
		/// Names passed to ValidateEnum together with BorderDrawingStyle, used by all five setters
		/// through ValidateValue.
		/// </summary>
		private static readonly string[] AdditionalStyles = new[] { "Transparent", "Dash", "Dot" };

		private ExpressionInfo _default = (ExpressionInfo)"Inherit";

		private ExpressionInfo _left = (ExpressionInfo)"Inherit";

		private ExpressionInfo _right = (ExpressionInfo)"Inherit";

		private ExpressionInfo _top = (ExpressionInfo)"Inherit";

		private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

		public BorderStyle()
		{
		}

		/// <summary>
		/// Copies all five expressions into a new instance by direct assignment, with no per-field
		/// clone call.
		/// </summary>
		object ICloneable.Clone()
		{
			var result = new BorderStyle();
			result._default = this._default;
			result._left = this._left;
			result._right = this._right;
			result._top = this._top;
			result._bottom = this._bottom;
			return result;
		}

		[ExpressionBaseType(typeof(BorderDrawingStyle))]
		public ExpressionInfo Default
		{
			get => this._default;
			set
			{
				// The check runs before the assignment, so if ValidateValue throws, Default keeps
				// its previous expression; the other four setters follow the same order.
				ValidateValue(value);
				this._default = value;
			}
		}

		[ExpressionBaseType(typeof(BorderDrawingStyle))]
		public ExpressionInfo Left
		{
			get => this._left;
			set
			{
				ValidateValue(value);
				this._left = value;
			}
		}

		[ExpressionBaseType(typeof(BorderDrawingStyle))]
		public ExpressionInfo Right
		{
			get => this._right;
			set
			{
				ValidateValue(value);
				this._right = value;
			}
		}

		[ExpressionBaseType(typeof(BorderDrawingStyle))]
		public ExpressionInfo Top
		{
			get => this._top;
			set
			{
				ValidateValue(value);
				this._top = value;
			}
		}

		[ExpressionBaseType(typeof(BorderDrawingStyle))]
		public ExpressionInfo Bottom
		{
			get => this._bottom;
			set
			{
				ValidateValue(value);
				this._bottom = value;
			}
		}

		/// <summary>
		/// Shared by all five setters. A value for which IsInheritedValue returns true skips the
		/// enum check and is accepted as is.
		/// </summary>
		private static void ValidateValue(ExpressionInfo value)
		{
			if (!value.IsInheritedValue())
				ValidationUtils.ValidateEnum(value, typeof(BorderDrawingStyle), AdditionalStyles);
		}

		/// <summary>
		/// Throws on a null context, then checks Default, Bottom, Top, Left and Right in that
		/// order. Because the entries go into a List&lt;ValidationEntry&gt;, result.ToArray returns
		/// the typed array directly, with no ArrayList cast.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			var result = new List<ValidationEntry>();
			ContextualValidationTools.CheckIfExpressionIsBad(Default,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderStyle", "Default", Default }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Bottom,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderStyle", "Bottom", Bottom }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Top,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderStyle", "Top", Top }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Left,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderStyle", "Left", Left }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Right,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BorderStyle", "Right", Right }, this);
			return result.ToArray();
		}
	}
}
