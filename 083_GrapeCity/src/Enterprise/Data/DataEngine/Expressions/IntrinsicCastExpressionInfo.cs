/*
 * Wraps an expression in a conversion to one of the built-in types and renders it as a call such
 * as CInt(...). The cast reports IsExpression from the wrapped value. Equality needs the same
 * target type and an equal wrapped value. When no text is given the constructor builds it, so an
 * unmapped IntrinsicType fails there with ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	sealed class IntrinsicCastExpressionInfo : ExpressionInfo
	{
		internal IntrinsicCastExpressionInfo(string expression,
			ExpressionInfo castedExpression,
			ExpressionResultType resultType,
			IntrinsicType intrinsicType) :
			base(expression, resultType)
		{
			Value = castedExpression;
			IntrinsicType = intrinsicType;
			if (string.IsNullOrEmpty(expression))
				Expression = GenerateExpressionString();
		}

		public ExpressionInfo Value
		{
			get;
			private set;
		}

		public IntrinsicType IntrinsicType
		{
			get;
			private set;
		}

		internal override IEnumerable<ExpressionInfo> Children()
		{
			return new[] { Value };
		}

		/// <summary>
		/// 是否表达式
		/// </summary>
		public override bool IsExpression
		{
			get
			{
				// A cast does not change whether its content counts as an expression; the base
				// answer is used only when there is no wrapped value.
				if (Value != null)
					return Value.IsExpression;
				return base.IsExpression;
			}
		}

		internal override string GenerateExpressionString()
		{
			// Example: target Integer and a value whose text is Fields!Qty give CInt(Fields!Qty).
			// The result is returned without being written to Expression; the constructor stores
			// it.
			return $"{FuncName(IntrinsicType)}({Value.GenerateExpressionString()})";
		}

		/// <summary>
		/// Maps each supported target type to its conversion function name; any other value throws.
		/// </summary>
		static string FuncName(IntrinsicType type)
		{
			switch (type)
			{
				case IntrinsicType.Boolean:
					return "CBool";
				case IntrinsicType.Byte:
					return "CByte";
				case IntrinsicType.Short:
					return "CShort";
				case IntrinsicType.Integer:
					return "CInt";
				case IntrinsicType.Long:
					return "CLng";
				case IntrinsicType.Decimal:
					return "CDec";
				case IntrinsicType.Single:
					return "CSng";
				case IntrinsicType.Double:
					return "CDbl";
				case IntrinsicType.Date:
					return "CDate";
				case IntrinsicType.Char:
					return "CChar";
				case IntrinsicType.String:
					return "CStr";
				case IntrinsicType.Object:
					return "CObj";
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override bool Equals(ExpressionInfo expression)
		{
			IntrinsicCastExpressionInfo intrinsicCastExpressionInfo = expression as IntrinsicCastExpressionInfo;

			if (intrinsicCastExpressionInfo == null)
				return false;

			// Compares the target type first, so the same value cast to two different types is not
			// equal.
			if (!Equals(IntrinsicType, intrinsicCastExpressionInfo.IntrinsicType))
				return false;

			return Equals(Value, intrinsicCastExpressionInfo.Value);
		}

		public override int GetHashCode()
		{
			return IntrinsicType.GetHashCode() ^ Value.GetHashCode();
		}
	}
}
