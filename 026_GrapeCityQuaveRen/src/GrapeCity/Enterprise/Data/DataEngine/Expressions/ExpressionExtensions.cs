/*
 * Extension methods on ExpressionInfo that evaluate constant expressions and check expressions for
 * field references. EvalConst handles invalid input, literal text, constants and Nothing before it
 * compiles the expression and runs it in the global context. EvalConstString formats that result.
 * HasFieldRefs and GetFieldName use ResolveFieldReference from ExpressionHelperReports to
 * recognise references to Fields.
 */
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Macros;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	public static class ExpressionExtensions
	{
		/// <summary>
		/// Evaluates constant expression.
		/// </summary>
		/// <param name="expression">Expression to evaluate.</param>
		/// <param name="takeTypeFromExpression">If <code>true</code> the literal is parsed from the expression itself, otherwise from its text.</param>
		/// <returns>Constant value</returns>
		public static object EvalConst(this ExpressionInfo expression, bool takeTypeFromExpression = false)
		{
			// Null or invalid input gives null instead of throwing.
			if (expression == null || !expression.IsValid())
				return null;

			// Text that is not an expression is a literal. The flag picks whether the literal is
			// parsed from the ExpressionInfo object or from its Expression string.
			if (!expression.IsExpression)
				return takeTypeFromExpression ?
					Literal.Parse(expression) :
					Literal.Parse(expression.Expression);

			if (expression is ConstantExpressionInfo constant)
				return constant.Value;

			if (expression is NothingExpressionInfo)
				return null;

			// This is reached only for real expressions that are not already constant or Nothing.
			// They are compiled and evaluated against Eval.Context.Global, and ToObject turns the
			// result into a CLR value.
			var eval = Eval.Compile(expression, null);
			return eval(Eval.Context.Global).ToObject();
		}

		public static string EvalConstString(this ExpressionInfo expression)
		{
			var value = EvalConst(expression);
			// InvariantCulture makes a value such as 1.5 render as "1.5" whatever the current
			// culture is. A null value stays null rather than becoming an empty string.
			return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
		}

		public static bool HasFieldRefs(this ExpressionInfo e)
		{
			// Empty or constant expressions are treated as having no field references.
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;
			// 1) Check explicit field references.
			if (e.Flatten(t => t.Children()).Any(t => t.ResolveFieldReference() != null))
				return true;
			// 2) Check implicit field calls (through indexer).
			return e.Flatten(t => t.Children()).OfType<FunctionExpressionInfo>().Any(f => string.Equals(f.MethodName, "GetFields", StringComparison.OrdinalIgnoreCase));
		}

		public static AggregateFunction GetAggregateFunction(this ExpressionInfo expr)
		{
			// Anything that is not a function call gives AggregateFunction.Empty. A function call
			// is looked up by its method name.
			return expr is FunctionExpressionInfo fe
				? AggregateFunctions.Parse(fe.MethodName)
				: AggregateFunction.Empty;
		}

		public static string GetFieldName(this ExpressionInfo expr)
		{
			// Only an identifier named "Value" is accepted, and its qualifier must resolve as a
			// Fields reference. A constant field name returns its Value text, and any other
			// resolved expression returns its ToString().
			if (expr is IdentifierExpressionInfo id && id.Identifier == "Value")
			{
				var fx = id.Qualifier.ResolveFieldReference();
				if (fx != null)
					return fx is ConstantExpressionInfo ? ((ConstantExpressionInfo)fx).Value.ToString() : fx.ToString();
			}

			return null;
		}
	}
}
