/*
 * Models a method call with an optional qualifier and an argument array, and rebuilds its source
 * text from those parts. When no text is supplied, the constructor sets all three parts before
 * calling GenerateExpressionString, which reads them. Equality ignores the case of the method
 * name, and the hash is built to agree with that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	sealed class FunctionExpressionInfo : ExpressionInfo
	{
		internal FunctionExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string method, ExpressionInfo[] arguments)
			: base(expression, resultType)
		{
			Arguments = arguments;
			Qualifier = qualifier;
			MethodName = method;
			if (string.IsNullOrEmpty(expression))
				Expression = GenerateExpressionString();
		}

		public ExpressionInfo Qualifier
		{
			get;
			private set;
		}

		public string MethodName
		{
			get;
			private set;
		}

		public ExpressionInfo[] Arguments
		{
			get;
			private set;
		}

		/// <summary>
		/// Qualifier first, then the arguments in order, with null entries dropped.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> Children()
		{
			return (new[] { Qualifier }).Concat(Arguments).Where(x => x != null);
		}

		internal override string GenerateExpressionString()
		{
			string retVal;
			//如果Qualifier不为Null或empty，且MethodName是''，Arguments的数量为1，且Arguments的第一个args[0]是常量表达式(ConstantExpressionInfo)
			if (!string.IsNullOrEmpty((string)Qualifier) && MethodName == string.Empty 
				&& Arguments.Length == 1 && Arguments[0] is ConstantExpressionInfo)
			{	//构造一个表达式
				// 例如 Fields!ProductName.Value
				Expression = retVal = Qualifier.GenerateExpressionString() + "!" + Arguments[0].GenerateExpressionString();
				return retVal;
			}

			// Adds the qualifier text and a dot only when a qualifier exists. For example,
			// qualifier Math, method Max and arguments a and b give Math.Max(a, b); with no
			// arguments the result is Max().
			Expression = $"{(Qualifier == null ? "" : Qualifier.GenerateExpressionString() + ".")}{MethodName}(";
			if (Arguments.Any())
			{
				Expression += Arguments.First().GenerateExpressionString();
				// Each further argument is appended after a comma and space, keeping argument
				// order.
				Expression = Arguments.Skip(1).Aggregate(Expression, (current, expressionInfo) => current + ", " + expressionInfo.GenerateExpressionString());
			}

			Expression = retVal = Expression + ")";
			return retVal;
		}

		public override bool Equals(ExpressionInfo expression)
		{
			FunctionExpressionInfo functionExpressionInfo = expression as FunctionExpressionInfo;

			if (functionExpressionInfo == null)
				return false;

			// Name and count are checked first, so a mismatch returns false without comparing any
			// children.
			if (!string.Equals(MethodName, functionExpressionInfo.MethodName, StringComparison.OrdinalIgnoreCase))
				return false;

			if (Arguments.Length != functionExpressionInfo.Arguments.Length)
				return false;

			if (!Equals(Qualifier, functionExpressionInfo.Qualifier))
				return false;

			// Counts already match here; every value ZipEx produces by applying Equals across the
			// two argument arrays must be true.
			return Arguments.ZipEx(functionExpressionInfo.Arguments, Equals).All(t => t);
		}

		public override int GetHashCode()
		{
			// Hashes the method name case-insensitively to agree with Equals. XOR over the
			// arguments ignores their order, so Max(a, b) and Max(b, a) share a hash, which is
			// allowed.
			return (MethodName != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(MethodName) : 0) ^
				(Qualifier?.GetHashCode() ?? 0) ^
				Arguments.Aggregate(0, (a, b) => a ^ (b?.GetHashCode() ?? 0));
		}
	}
}
