/*
 * Handles general actions and drillthrough actions separately, each call returning a bool result.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	public interface IActionHandler
	{
		bool ProcessAction(IAction action);

		bool Drillthrough(DrillthroughAction action);
	}
}
