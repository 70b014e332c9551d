/*
 * Holds five length expressions for a shape's corner rounding: a Default and one for each corner,
 * all empty unless set. Each setter passes the value to Validator2.ValidateLength before storing
 * it. GetExpressions gives the five in a fixed order: Default, TopLeft, TopRight, BottomLeft,
 * BottomRight. Container walks that list to compare constant radii with its size and appends them
 * to its own expressions. Validate runs the same expression check on each of the five, with the
 * property name in the message arguments.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class RoundingRadius : IValidateable
	{
		/// <summary>
		/// An empty expression means the corner is not set. Container's size check skips empty
		/// values.
		/// </summary>
		private ExpressionInfo _default = ExpressionInfo.EmptyString;
		private ExpressionInfo _topLeft = ExpressionInfo.EmptyString;
		private ExpressionInfo _topRight = ExpressionInfo.EmptyString;
		private ExpressionInfo _bottomLeft = ExpressionInfo.EmptyString;
		private ExpressionInfo _bottomRight = ExpressionInfo.EmptyString;

		public RoundingRadius() 
		{}

		public ExpressionInfo Default 
		{
			get 
			{ 
				return _default; 
			}
			set 
			{ 
				Validator2.ValidateLength(value);
				_default = value;
			}
		}

		public ExpressionInfo TopLeft 
		{
			get 
			{ 
				return _topLeft; 
			}
			set 
			{ 
				Validator2.ValidateLength(value);
				_topLeft = value;
			}
		}

		public ExpressionInfo TopRight 
		{
			get 
			{ 
				return _topRight; 
			}
			set 
			{
				Validator2.ValidateLength(value);
				_topRight = value;
			}
		}

		public ExpressionInfo BottomLeft 
		{
			get 
			{
				return _bottomLeft; 
			}
			set 
			{ 
				Validator2.ValidateLength(value);
				_bottomLeft = value;
			}
		}

		public ExpressionInfo BottomRight 
		{
			get 
			{ 
				return _bottomRight; 
			}
			set 
			{ 
				Validator2.ValidateLength(value);
				_bottomRight = value;
			}
		}

		internal IList<ExpressionInfo> GetExpressions()
		{
			// A new list is built on each call, so changing it does not change this object.
			return new List<ExpressionInfo>()
			{
				Default,
				TopLeft,
				TopRight,
				BottomLeft,
				BottomRight
			};
		}

		public ValidationEntry [] Validate(ValidationContext context)
		{
			if(context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> vel = new List<ValidationEntry>();

			// Every check uses the same resource key. Its arguments are the element name, the
			// property name and the expression, which tell the corners apart.
			ExpressionValidator.VerifyExpressionValue(Default, vel, context, "InvalidUnnamedElementExpression", new object[] {"RoundingRadius", "Default", Default}, this);
			ExpressionValidator.VerifyExpressionValue(TopLeft, vel, context, "InvalidUnnamedElementExpression", new object[] {"RoundingRadius", "TopLeft", TopLeft}, this);
			ExpressionValidator.VerifyExpressionValue(TopRight, vel, context, "InvalidUnnamedElementExpression", new object[] {"RoundingRadius", "TopRight", TopRight}, this);
			ExpressionValidator.VerifyExpressionValue(BottomLeft, vel, context, "InvalidUnnamedElementExpression", new object[] {"RoundingRadius", "BottomLeft", BottomLeft}, this);
			ExpressionValidator.VerifyExpressionValue(BottomRight, vel, context, "InvalidUnnamedElementExpression", new object[] {"RoundingRadius", "BottomRight", BottomRight}, this);

			return vel.ToArray();
		}
	}
}
