using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;

namespace GrapeCity.Enterprise.Data.Expressions
{
	using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;

	/// <summary>
	/// An object that represents an information about compand expression, for example 1 * 2.
	/// </summary>
	[Serializable]
	public sealed class CompoundExpressionInfo : ExpressionInfo
	{
		/// <summary>
		/// Compound operator expression info.
		/// </summary>
		/// <param name="expression">Expression string.</param>
		/// <param name="resultType">Result type.</param>
		/// <param name="infoLeft">Left expression info in compound expression.</param>
		/// <param name="infoRight">Right expression info in compound expression.</param>
		/// <param name="operatorType">Operator type.</param>
		public CompoundExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo infoLeft, ExpressionInfo infoRight, OperatorType operatorType)
			: base(expression, resultType)
		{
			this.InfoLeft = infoLeft;
			this.InfoRight = infoRight;
			this.OperatorType = operatorType;
			// Only when no text is given is it built from the operands; text passed in is kept as
			// it is.
			if (string.IsNullOrEmpty(expression))
			{
				this.Expression = this.GenerateExpressionString();
			}
		}

		/// <summary>
		/// Left expression info in compound expression.
		/// </summary>
		public ExpressionInfo InfoLeft { get; private set; }

		/// <summary>
		/// Right expression info in compound expression.
		/// </summary>
		public ExpressionInfo InfoRight { get; private set; }

		/// <summary>
		/// Operator type.
		/// </summary>
		public OperatorType OperatorType { get; private set; }

		/// <summary>
		/// Returns an enumerable that produces the sequence of values of left and right info expression if they are set.
		/// </summary>
		/// <returns>Left and right infos of compound expression.</returns>
		public override IEnumerable<ExpressionInfo> Children() => new[] { this.InfoLeft, this.InfoRight }.Where(x => x != null);

		/// <summary>
		/// Returns true if left and right infos are constant if they are not null.
		/// </summary>
		public override bool IsConstant => this.Children().All(t => t.IsConstant);

		/// <summary>
		/// Generates expression string depending on OperatorType enum value.
		/// </summary>
		/// <returns>Expression string.</returns>
		public override string GenerateExpressionString()
		{
			// Every result is fully wrapped in parentheses, so the nesting survives without
			// knowing operator precedence, e.g. Multiply(Plus(a, b), c) gives "((a + b) * c)". The
			// operand texts are regenerated as well, which also resets their Expression.
			switch (this.OperatorType)
			{
				// Unary operators read only InfoRight, which must be set; the binary cases need
				// both operands.
				case OperatorType.UnaryPlus:
					Expression = "(+" + this.InfoRight.GenerateExpressionString() + ")";
					break;
				case OperatorType.Negate:
					Expression = "(-" + this.InfoRight.GenerateExpressionString() + ")";
					break;
				case OperatorType.Not:
					Expression = "(Not " + this.InfoRight.GenerateExpressionString() + ")";
					break;
				case OperatorType.Plus:
					Expression = string.Format("({0} + {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Minus:
					Expression = string.Format("({0} - {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Multiply:
					Expression = string.Format("({0} * {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Divide:
					Expression = string.Format("({0} / {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.IntegralDivide:
					// The backslash is escaped here; the text written is a single "\".
					Expression = string.Format("({0} \\ {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Concatenate:
					Expression = string.Format("({0} & {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.ShiftLeft:
					Expression = string.Format("({0} << {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.ShiftRight:
					Expression = string.Format("({0} >> {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Power:
					Expression = string.Format("({0} ^ {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Modulus:
					Expression = string.Format("({0} Mod {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Or:
					Expression = string.Format("({0} Or {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.OrElse:
					Expression = string.Format("({0} OrElse {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.And:
					Expression = string.Format("({0} And {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.AndAlso:
					Expression = string.Format("({0} AndAlso {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Xor:
					Expression = string.Format("({0} Xor {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Like:
					Expression = string.Format("({0} Like {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Is:
					Expression = string.Format("({0} Is {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.Equals:
					Expression = string.Format("({0} = {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.NotEquals:
					Expression = string.Format("({0} <> {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.LessThan:
					Expression = string.Format("({0} < {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.LessThanEquals:
					Expression = string.Format("({0} <= {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.GreaterThan:
					Expression = string.Format("({0} > {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				case OperatorType.GreaterThanEquals:
					Expression = string.Format("({0} >= {1})", this.InfoLeft.GenerateExpressionString(), this.InfoRight.GenerateExpressionString());
					break;
				// An operator with no text form here throws, including from the constructor when
				// no expression text is given.
				default:
					throw new ArgumentOutOfRangeException();
			}
			return this.Expression;
		}

		/// <summary>
		/// Equality method of two compound expressions.
		/// Two objects are considered equal if theirs members OperatorType, InfoLeft, InfoRight are equal.
		/// Base class comparation does not invokes because it can be parametrized also it is not needed when comparing this class.
		/// </summary>
		/// <param name="expression">an expression that will be compared with.</param>
		/// <returns>Returns true if this expression is equal to given one, otherwise returns false.</returns>
		public override bool Equals(ExpressionInfo expression)
		{
			var expr = expression as CompoundExpressionInfo;
			if (expr == null)
			{
				return false;
			}
			
			// The expression text is not compared, so "(1+2)" and "(1 + 2)" are equal when their
			// operands and operator match. The static Equals handles null operands on either side.
			return this.OperatorType == expr.OperatorType
				&& Equals(this.InfoLeft, expr.InfoLeft)
				&& Equals(this.InfoRight, expr.InfoRight);
		}
		
		/// <summary>
		/// Provides hashing function for compund expression.
		/// </summary>
		/// <returns>Hash code for object.</returns>
		public override int GetHashCode()
		{
			// This uses the same three members as Equals, so equal objects hash alike. Because XOR
			// is symmetric, swapped operands give the same hash.
			return OperatorType.GetHashCode() ^ (InfoLeft != null ? InfoLeft.GetHashCode() : 0) ^ (InfoRight != null ? InfoRight.GetHashCode() : 0);
		}
	}	
}
