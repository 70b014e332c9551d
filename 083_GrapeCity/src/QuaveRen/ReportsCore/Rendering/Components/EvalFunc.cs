/*
 * Holds a value-producing function for a data scope, either as a fixed value or as a lambda
 * evaluated per scope. EvalFunc.New chooses the form by its argument type, and IsConst tells
 * callers whether the result ignores the scope.
 */
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
	public abstract class EvalFunc<T>
	{
		public abstract T Invoke(IDataScopeInternal scope);

		public abstract bool IsConst { get; }
	}

	internal static class EvalFunc
	{
		public static EvalFunc<T> New<T>(T value) => new Value<T>(value);

		public static EvalFunc<T> New<T>(EvalLambda<T> f) => new Lambda<T>(f);

		private class Value<T> : EvalFunc<T>
		{
			private readonly T _value;
			public Value(T value) => _value = value;
			/// <summary>
			/// Ignores the scope, so any scope, including null, gives the stored value.
			/// </summary>
			public override T Invoke(IDataScopeInternal scope) => _value;
			public override bool IsConst => true;
		}

		private class Lambda<T> : EvalFunc<T>
		{
			private readonly EvalLambda<T> _func;
			public Lambda(EvalLambda<T> func) => _func = func;
			/// <summary>
			/// Calls the lambda with the scope on every Invoke; results are not cached.
			/// </summary>
			public override T Invoke(IDataScopeInternal scope) => _func.Invoke(scope);
			public override bool IsConst => false;
		}
	}
}
