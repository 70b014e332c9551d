/*
 * Gives custom code access to report parameters. Each read of Parameters forces the lazy value and
 * returns a new Parameters object that shares its AllParameters.
 */
using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	public sealed class ReportProxy : MarshalByRefObject
	{
		readonly Lazy<Parameters> _parameters;

		internal ReportProxy(Lazy<Parameters> parameters)
		{
			_parameters = parameters;
		}

		#region Properties
		public Parameters Parameters
		{
			get
			{
				var p = _parameters.Value;
				return new Parameters
				{
					AllParameters = p.AllParameters
				};
			}
		}
		#endregion
	}
}
