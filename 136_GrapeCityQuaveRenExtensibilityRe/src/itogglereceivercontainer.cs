/*
 * Exposes one method, SubscribeAll, which takes no arguments and returns nothing.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IToggleReceiverContainer
    {
        void SubscribeAll();
    }
}
