/*
 * Builds EvalFunc<T> instances either around a fixed value or around an EvalLambda delegate. The
 * constant form ignores the scope given to Invoke and reports IsConst as true. The delegate form
 * passes the scope to the lambda on every call and reports IsConst as false.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	static class EvalFuncFactory
	{
		public static EvalFunc<T> New<T>(T value)
		{
			return new ConstantEvalFunc<T>(value);
		}

		public static EvalFunc<T> New<T>(GrapeCity.QuaveRen.Rendering.Components.EvalLambda<T> func)
		{
			return new DelegateEvalFunc<T>(func);
		}

		class ConstantEvalFunc<T> : EvalFunc<T>
		{
			readonly T _value;

			public ConstantEvalFunc(T value)
			{
				_value = value;
			}

			/// <summary>
			/// The scope is ignored, so the same stored value comes back for every data scope,
			/// including a null one.
			/// </summary>
			public override T Invoke(IDataScopeInternal scope)
			{
				return _value;
			}

			public override bool IsConst { get { return true; } }
		}

		class DelegateEvalFunc<T> : EvalFunc<T>
		{
			readonly GrapeCity.QuaveRen.Rendering.Components.EvalLambda<T> _func;

			public DelegateEvalFunc(GrapeCity.QuaveRen.Rendering.Components.EvalLambda<T> func)
			{
				_func = func;
			}

			public override T Invoke(IDataScopeInternal scope)
			{
				return _func(scope);
			}

			public override bool IsConst { get { return false; } }
		}
	}
}
