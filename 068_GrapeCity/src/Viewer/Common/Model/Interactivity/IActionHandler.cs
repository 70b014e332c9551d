/*
 * Handles generic actions and drillthrough actions, each returning a bool.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public interface IActionHandler
    {
        bool ProcessAction(IAction action);
        bool Drillthrough(DrillthroughAction action);
    }
}
