using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the rounding radius for corners in a rectangle.
	/// </summary>
	/// <remarks>
	/// The values can be defined individually for each corner or jointly for all
	/// corners by defining the Default value. If the individual value is not defined, the
	/// Default value is used; if the Default value is not defined, the rounding radius is 0.
	/// </remarks>
	[Serializable()]
	public sealed class RoundingRadius : IValidateable
	{
		/// <summary>
		/// All five radii start as empty strings, meaning "not defined": a corner falls back to
		/// Default, and an empty Default gives radius 0.
		/// </summary>
		ExpressionInfo _default = ExpressionInfo.EmptyString;
		ExpressionInfo _topLeft = ExpressionInfo.EmptyString;
		ExpressionInfo _topRight = ExpressionInfo.EmptyString;
		ExpressionInfo _bottomLeft = ExpressionInfo.EmptyString;
		ExpressionInfo _bottomRight = ExpressionInfo.EmptyString;

		///<summary>
		/// Default constructor
		///</summary>
		public RoundingRadius()
		{
		}

		/// <summary>
		/// Gets or sets the default rounding radius for all the corners that don't have the rounding radius specified.
		/// </summary>
		public ExpressionInfo Default
		{
			get { return _default; }
			set
			{
				// Each setter accepts only length expressions, so a corner radius is a distance
				// and not a bare number or any other type.
				ValidationUtils.ValidateLength(value);
				_default = value;
			}
		}
		/// <summary>
		/// Gets or sets the rounding radius for the top left corner in an expression that evaluates to a distance along the X-axis and Y-axis.
		/// </summary>
		public ExpressionInfo TopLeft
		{
			get { return _topLeft; }
			set
			{
				ValidationUtils.ValidateLength(value);
				_topLeft = value;
			}

		}

		/// <summary>
		/// Gets or sets the rounding radius for the top right corner in an expression that evaluates to a distance along the X-axis and Y-axis.
		/// </summary>
		public ExpressionInfo TopRight
		{
			get { return _topRight; }
			set
			{
				ValidationUtils.ValidateLength(value);
				_topRight = value;
			}
		}

		/// <summary>
		/// Gets or sets the rounding radius for the bottom left corner in an expression that evaluates to a distance along the X-axis and Y-axis.
		/// </summary>
		public ExpressionInfo BottomLeft
		{
			get { return _bottomLeft; }
			set
			{
				ValidationUtils.ValidateLength(value);
				_bottomLeft = value;
			}
		}

		/// <summary>
		/// Gets or sets the rounding radius for the bottom right corner in an expression that evaluates to a distance along the X-axis and Y-axis.
		/// </summary>
		public ExpressionInfo BottomRight
		{
			get { return _bottomRight; }
			set
			{
				ValidationUtils.ValidateLength(value);
				_bottomRight = value;
			}
		}

		/// <summary>
		/// Returns a new list on each call in a fixed order: Default, TopLeft, TopRight,
		/// BottomLeft, BottomRight. Changing the list does not change the radii.
		/// </summary>
		internal IList<ExpressionInfo> GetExpressions()
	    {
            var list = new List<ExpressionInfo>();
            list.Add(Default);
            list.Add(TopLeft);
            list.Add(TopRight);
            list.Add(BottomLeft);
            list.Add(BottomRight);
            return list;
	    }

		#region IValidateable Members

		/// <include file='DocComments\ValidateInternal.xml' path='docs/method[@name="Validate(ValidationContext context)"]/*'/>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			List<ValidationEntry> answer = new List<ValidationEntry>();

            // Each radius is checked separately with its own name in the message, so one bad
            // corner does not hide errors in the others.
            ContextualValidationTools.CheckIfExpressionIsBad(Default, answer, context, DdrResources.ResourceKey.RoundingRadiusValueIsBadExpression, new object[] { "RoundingRadius", "Default", Default }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(TopLeft, answer, context, DdrResources.ResourceKey.RoundingRadiusValueIsBadExpression, new object[] { "RoundingRadius", "TopLeft", TopLeft }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(TopRight, answer, context, DdrResources.ResourceKey.RoundingRadiusValueIsBadExpression, new object[] { "RoundingRadius", "TopRight", TopRight }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(BottomLeft, answer, context, DdrResources.ResourceKey.RoundingRadiusValueIsBadExpression, new object[] {"RoundingRadius", "BottomLeft", BottomLeft }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(BottomRight, answer, context, DdrResources.ResourceKey.RoundingRadiusValueIsBadExpression, new object[] { "RoundingRadius", "BottomRight", BottomRight }, this);

			return answer.ToArray();
		}

		#endregion
	}
}
