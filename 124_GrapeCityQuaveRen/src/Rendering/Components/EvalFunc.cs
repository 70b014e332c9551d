/*
 * Wraps either a fixed value or a delegate evaluated against a data scope behind the common
 * EvalFunc<T> shape. Callers invoke both the same way and can read IsConst to tell whether the
 * result can vary between scopes.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using CorePageReportModel = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rdl;
using System.Collections.Concurrent;
using static GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions;

namespace GrapeCity.QuaveRen.Rendering.Components {
	internal static class EvalFunc {
		public static EvalFunc<T> New<T>(T value) =>
			new Value<T>(value);

		public static EvalFunc<T> New<T>(EvalLambda<T> f) =>
			new Lambda<T>(f);

		/// <summary>
		/// Ignores the scope, so every Invoke returns the value captured at construction.
		/// </summary>
		private class Value<T> : EvalFunc<T> {
			private readonly T _value;

			public Value(T value) {
				_value = value;
			}

			public override T Invoke(IDataScopeInternal scope) => _value;
			public override bool IsConst => true;
		}

		/// <summary>
		/// Runs the delegate on every Invoke, so the result can differ for each scope passed in.
		/// </summary>
		private class Lambda<T> : EvalFunc<T> {
			private readonly EvalLambda<T> _func;

			public Lambda(EvalLambda<T> func) { _func = func; }
			public override T Invoke(IDataScopeInternal scope) => _func(scope);
			public override bool IsConst => false;
		}
	}
}
