/*
 * Models a construction call: a qualifier name followed by an argument list, rendered as Name(a,
 * b). The constructor stores the supplied text as given and never derives it, so the text is
 * rebuilt only when GenerateExpressionString is called. Equality needs the same qualifier name and
 * matching arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	class NewExpressionInfo : ExpressionInfo
	{
		private readonly string _qualifierName;
		private readonly ExpressionInfo[] _arguments;

		internal string QualifierName
		{
			get { return _qualifierName; }
		}

		public NewExpressionInfo(string expression, ExpressionResultType resultType, string qualifierName, ExpressionInfo[] arguments)
			: base(expression, resultType)
		{
			_qualifierName = qualifierName;
			_arguments = arguments;
		}

		public ExpressionInfo[] Arguments
		{
			get { return _arguments; }
		}

		/// <summary>
		/// Returns the argument array itself, not a copy.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> Children()
		{
			return _arguments;
		}

		internal override string GenerateExpressionString()
		{
			// Example: qualifier name Point and arguments x and y produce Point(x, y); with no
			// arguments the result is Point().
			Expression = QualifierName + "(";
			if (_arguments.Any())
			{
				Expression += Arguments.First().GenerateExpressionString();
				Expression = Arguments.Skip(1).Aggregate(Expression, (current, expressionInfo) => current + ", " + expressionInfo.GenerateExpressionString());
			}
			return Expression += ")";
		}

		public override bool Equals(ExpressionInfo expression)
		{
			NewExpressionInfo functionExpressionInfo = expression as NewExpressionInfo;

			if (functionExpressionInfo == null)
				return false;

			// The name comparison is ordinal and case-sensitive.
			if (!Equals(_qualifierName, functionExpressionInfo._qualifierName))
				return false;

			return Arguments.ZipEx(functionExpressionInfo.Arguments, Equals).All(t => t);
		}

		public override int GetHashCode()
		{
			// Argument hashes are XORed, so their order does not affect the result.
			return _qualifierName.GetHashCode() ^ _arguments.Aggregate(0, (a, b) => a ^ (b?.GetHashCode() ?? 0));
		}
	}
}
