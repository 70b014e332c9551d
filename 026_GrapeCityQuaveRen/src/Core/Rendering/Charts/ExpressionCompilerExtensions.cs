/*
 * Turns report expressions into EvalFunc delegates for bool and string results. A constant
 * expression is evaluated once, when the delegate is built, and every call returns that captured
 * value. Any other expression is evaluated against the data scope passed in on each call.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using static GrapeCity.Enterprise.Data.Expressions.Evaluation.ExpressionExtensions;
using Variant = GrapeCity.Enterprise.Data.Expressions.Evaluation.Variant;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ExpressionCompilerExtensions
	{
		/// <summary>
		/// Compiles with no extra context and runs in the global evaluation context, so it is only
		/// meaningful for constant expressions. A null or empty-string result counts as false.
		/// Otherwise only a Variant equal to Variant.True gives true.
		/// </summary>
		private static bool EvalConstBool(ExpressionInfo expression)
		{
			Variant value = Eval.Compile(expression, null).Invoke(Eval.Context.Global);
			if (value.IsNullOrEmptyString)
				return false;
			return value == Variant.True;
		}
		
		public static EvalFunc<bool> CompileBool(this ExpressionInfo expr)
		{
			if (expr.IsConstant)
			{
				bool result = EvalConstBool(expr);
				return EvalFuncFactory.New<bool>(_ => result);
			}
			return EvalFuncFactory.New<bool>(dataScope => dataScope.EvaluateBool(expr));
		}

		public static EvalFunc<string> CompileString(this ExpressionInfo expr)
		{
			if (expr.IsConstant)
			{
				string result = expr.EvalConstString();
				return EvalFuncFactory.New<string>(_ => result);
			}
			// The scope's result is converted with Convert.ToString on every call, so a non-string
			// result comes back as its text form.
			return EvalFuncFactory.New<string>(dataScope => Convert.ToString(dataScope.Evaluate(expr)));
		}
	}
}
