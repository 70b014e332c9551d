using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Evaluation function that yields a value of T for a data scope; IsConst lets callers skip
	/// re-evaluating per scope.
	/// </summary>
	public abstract class EvalFunc<T>
	{
		public abstract T Invoke(IDataScopeInternal scope);

		public abstract bool IsConst { get; }
	}
}
