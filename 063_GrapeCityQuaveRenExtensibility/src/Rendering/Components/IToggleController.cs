namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{    
    /// <summary>
    /// Keeps the list of receivers whose visibility this item controls; IsExpanded holds the last
    /// state set by Toggle.
    /// </summary>
    public interface IToggleController
    {
        /// <summary>
        /// Adds receiver to controlled receiver list
        /// </summary>
        /// <param name="controlledReceiver">receiver to add</param>
        void AddReceiver(IToggleReceiver controlledReceiver);

        /// <summary>
        /// Removes receiver from controlled receiver list
        /// </summary>
        /// <param name="controlledReceiver">receiver to remove</param>
        void RemoveReceiver(IToggleReceiver controlledReceiver);

        /// <summary>
        /// Whether report item has controlled items
        /// </summary>
        bool IsToggle { get; }

        /// <summary>
        /// The last flipped visibility state
        /// </summary>
        bool IsExpanded { get; }

        /// <summary>
        /// Flips the visibility state
        /// </summary>
        void Toggle();

        /// <summary>
        /// Default value of " expended" flag
        /// </summary>
        bool InitialState { get; }

    }
}
