/*
 * Keeps a set of receivers through AddReceiver and RemoveReceiver and offers Toggle plus flags for
 * toggle state, expansion and initial state; receivers point back through
 * IToggleReceiver.ToggleInstance.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IToggleController
    {
        void AddReceiver(IToggleReceiver controlledReceiver);
        void RemoveReceiver(IToggleReceiver controlledReceiver);
        bool IsToggle { get; }
        bool IsExpanded { get; }
        void Toggle();
        bool InitialState { get; }        
    }
}
