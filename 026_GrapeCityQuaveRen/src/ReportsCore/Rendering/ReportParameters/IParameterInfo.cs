using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
	/// <summary>
	/// Written from its callers and implementers (Parameter, ParameterValueResolver, ReportParametersManager2): fills
	/// a parameter's valid and default values. Public, as Parameter's public constructor takes it.
	/// </summary>
	public interface IParameterInfo
	{
		void ResolveParameterValues(Parameter parameter);
	}
}
