namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Container that wires up toggle subscriptions for all of its child items in one call.
    /// </summary>
    public interface IToggleReceiverContainer
    {
        /// <summary>
        /// Subscribes all child items which can work as toggle receiver
        /// </summary>
        void SubscribeAll();
    }
}
