/*
 * The receiving side of toggling: it holds its controller in ToggleInstance, names the toggle
 * item, exposes hidden flags, and changes or sets its visibility.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IToggleReceiver
    {
        void ChangeVisibility();
        void SetVisibility(bool flipOriginalState);
        IToggleController ToggleInstance{get;set;}
        string ToggleItem{get;}
        bool Hidden {get;}
        bool OwnHidden {get;}
        void Subscribe();
    }
}
