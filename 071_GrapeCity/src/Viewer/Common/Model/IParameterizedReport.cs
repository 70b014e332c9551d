/*
 * Exposes a report's parameter list and a Refresh method.
 */
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common.Model
{
	public interface IParameterizedReport
	{
		IList<IReportParameter> Parameters { get; }

		void Refresh();
	}
}
