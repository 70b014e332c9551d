namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Controls toggle actions.
    /// </summary>
    public interface IToggleController
    {
        /// <summary>
        /// Registers particular toggle receiver in this controller.
        /// </summary>
        /// <param name="controlledReceiver">
        /// Toggle receiver to register.
        /// </param>
        void AddReceiver (IToggleReceiver controlledReceiver);

        /// <summary>
        /// Unregisters particular toggle receiver from this controller.
        /// </summary>
        /// <param name="controlledReceiver">
        /// Toggle receiver to unregister.
        /// </param>
        void RemoveReceiver(IToggleReceiver controlledReceiver);

        /// <summary>
        /// Gets value indicating whether the controller itself is a toggle.
        /// </summary>
        bool IsToggle { get;}

        /// <summary>
        /// Gets value indicating whether the controller is expanded.
        /// </summary>
        bool IsExpanded { get;}
    }
}
