/*
 * Represents a unary or binary operator node in an expression tree, holding its operand nodes and
 * operator kind, and can rebuild its text from the operands. GenerateExpressionString recurses
 * into the operands, writes the result back into Expression and returns it, so a node built with
 * no text gets fully bracketed text from its children. Children, IsConstant, Equals and
 * GetHashCode all treat a missing operand as absent rather than as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	public sealed class CompoundExpressionInfo : ExpressionInfo
	{
		/// <summary>
		/// Operands and operator are stored before any text is generated, because
		/// GenerateExpressionString reads all three.
		/// </summary>
		public CompoundExpressionInfo(
			string expression, 
			ExpressionResultType resultType, 
			ExpressionInfo infoLeft, 
			ExpressionInfo infoRight, 
			OperatorType operatorType)
			: base(expression, resultType)
		{
			InfoLeft = infoLeft;
			InfoRight = infoRight;
			OperatorType = operatorType;

			// Text is built only when none was given, so supplied text is kept as written; a null
			// or empty string with an unknown operator throws here.
			if (string.IsNullOrEmpty(expression))
			{
				Expression = GenerateExpressionString();
			}
		}

		public ExpressionInfo InfoLeft { get; private set; }

		public ExpressionInfo InfoRight { get; private set; }

		public OperatorType OperatorType { get; private set; }

		/// <summary>
		/// Nulls are filtered out, so a unary node whose left operand is null reports just one
		/// child.
		/// </summary>
		public override IEnumerable<ExpressionInfo> Children()
		{
			return new[] { InfoLeft, InfoRight }.Where(x => x!=null);
		}

		public override bool IsConstant
		{
			// All over an empty sequence is true, so a node with no operands counts as constant.
			get { return Children().All(t => t.IsConstant); }
		}

		/// <summary>
		/// Every branch wraps its result in parentheses, so nesting keeps its grouping without
		/// precedence rules; for example, Negate over a Plus node whose children render as a and b
		/// gives (-(a + b)).
		/// </summary>
		public override string GenerateExpressionString()
		{
			switch (OperatorType)
			{
				// Unary operators read only InfoRight, which must be non-null here; InfoLeft is
				// ignored.
				case OperatorType.UnaryPlus:
					Expression = $"(+{InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Negate:
					Expression = $"(-{InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Not:
					Expression = $"(Not {InfoRight.GenerateExpressionString()})";
					break;
				// Binary operators need both operands non-null; with children rendering as x and y
				// this yields (x + y).
				case OperatorType.Plus:
					Expression = $"({InfoLeft.GenerateExpressionString()} + {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Minus:
					Expression = $"({InfoLeft.GenerateExpressionString()} - {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Multiply:
					Expression = $"({InfoLeft.GenerateExpressionString()} * {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Divide:
					Expression = $"({InfoLeft.GenerateExpressionString()} / {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.IntegralDivide:
					Expression = $"({InfoLeft.GenerateExpressionString()} \\ {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Concatenate:
					Expression = $"({InfoLeft.GenerateExpressionString()} & {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.ShiftLeft:
					Expression = $"({InfoLeft.GenerateExpressionString()} << {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.ShiftRight:
					Expression = $"({InfoLeft.GenerateExpressionString()} >> {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Power:
					Expression = $"({InfoLeft.GenerateExpressionString()} ^ {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Modulus:
					Expression = $"({InfoLeft.GenerateExpressionString()} Mod {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Or:
					Expression = $"({InfoLeft.GenerateExpressionString()} Or {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.OrElse:
					Expression = $"({InfoLeft.GenerateExpressionString()} OrElse {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.And:
					Expression = $"({InfoLeft.GenerateExpressionString()} And {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.AndAlso:
					Expression = $"({InfoLeft.GenerateExpressionString()} AndAlso {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Xor:
					Expression = $"({InfoLeft.GenerateExpressionString()} Xor {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Like:
					Expression = $"({InfoLeft.GenerateExpressionString()} Like {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Is:
					Expression = $"({InfoLeft.GenerateExpressionString()} Is {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.Equals:
					Expression = $"({InfoLeft.GenerateExpressionString()} = {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.NotEquals:
					Expression = $"({InfoLeft.GenerateExpressionString()} <> {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.LessThan:
					Expression = $"({InfoLeft.GenerateExpressionString()} < {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.LessThanEquals:
					Expression = $"({InfoLeft.GenerateExpressionString()} <= {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.GreaterThan:
					Expression = $"({InfoLeft.GenerateExpressionString()} > {InfoRight.GenerateExpressionString()})";
					break;
				case OperatorType.GreaterThanEquals:
					Expression = $"({InfoLeft.GenerateExpressionString()} >= {InfoRight.GenerateExpressionString()})";
					break;
				// Any operator kind not listed, including ones added to the enum later, ends here.
				default:
					throw new ArgumentOutOfRangeException();
			}

			return Expression;
		}
		
		public override bool Equals(ExpressionInfo expression)
		{
			// Only another compound node can be equal; any other node type gives false.
			var cei = expression as CompoundExpressionInfo;

			if (cei == null)
			{
				return false;
			}

			// The static Equals is used for the operands so that two null operands compare equal
			// instead of throwing.
			return OperatorType == cei.OperatorType
				&& Equals(InfoLeft, cei.InfoLeft)
				&& Equals(InfoRight, cei.InfoRight);
		}

		public override int GetHashCode()
		{
			// XOR makes swapping left and right give the same hash; that is allowed, since only
			// equal nodes must share a hash, and a null operand contributes 0.
			return OperatorType.GetHashCode()
				^ (InfoLeft != null ? InfoLeft.GetHashCode() : 0)
				^ (InfoRight != null ? InfoRight.GetHashCode() : 0);
		}
	}

}
