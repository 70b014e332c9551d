/*
 * Gives script code the report parameters; the parameter source runs lazily once, and each read
 * returns a new wrapper.
 */
namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	using System;

	public sealed class ReportProxy : MarshalByRefObject
	{
		private readonly Lazy<Parameters> _parameters;
		internal ReportProxy(Func<Parameters> parameters)
		{
			_parameters = new Lazy<Parameters>(parameters);
		}
		public Parameters Parameters => new Parameters { AllParameters = _parameters.Value.AllParameters };
	}
}
