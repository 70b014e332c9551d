/*
 * Processes document actions and drillthroughs; each call returns a bool result.
 */
using GrapeCity.QuaveRen;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	public interface IActionHandler
	{
		bool ProcessAction(IAction action);

		bool Drillthrough(DrillthroughAction action);
	}
}
