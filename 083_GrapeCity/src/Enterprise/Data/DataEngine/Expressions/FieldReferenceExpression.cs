/*
 * Represents a reference to a data field whose name is itself an expression, and renders it back
 * as field-access text. Equality and hashing depend only on the name expression, not on the stored
 * text or result type.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	sealed class FieldReferenceExpression : ExpressionInfo
	{
		private static readonly Regex SimpleFieldNameRegex = new Regex(@"^[a-zA-Z]+[\w]*$");

		public FieldReferenceExpression(string expression, ExpressionInfo fieldName, ExpressionResultType resultType)
			: base(expression, resultType)
		{
			FieldName = fieldName;
		}

		public ExpressionInfo FieldName
		{
			get;
			private set;
		}

		internal override IEnumerable<ExpressionInfo> Children()
		{
			return new[] { FieldName };
		}

		/// <summary>
		/// A constant name that is not a plain identifier (a letter, then letters, digits or
		/// underscores) uses the Fields.Item(...) form. Any other name, including every
		/// non-constant one, uses Fields!name. The result is also stored in Expression.
		/// </summary>
		internal override string GenerateExpressionString()
		{
			var name = FieldName.GenerateExpressionString();
			//name 为常量但不是简单字段名时，要求使用Fields.Item(字符串常量)
			Expression = FieldName.IsConstant && !SimpleFieldNameRegex.IsMatch(name) ? 
				$"Fields.Item({name})" : 
				$"Fields!{name}";
			return Expression;
		}

		public override bool Equals(ExpressionInfo expression)
		{
			FieldReferenceExpression fieldReferenceExpression = expression as FieldReferenceExpression;

			if (fieldReferenceExpression == null)
				return false;

			return Equals(FieldName, fieldReferenceExpression.FieldName);
		}

		public override int GetHashCode()
		{
			return "Fields!".GetHashCode() ^ FieldName.GetHashCode();
		}
	}
}
