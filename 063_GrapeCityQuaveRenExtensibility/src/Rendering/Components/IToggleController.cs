namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{    
    /// <summary>
    /// Keeps the list of receivers whose visibility this item controls; IsExpanded holds the last
    /// state set by Toggle.
    /// </summary>
    public interface IToggleController
    {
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

        /// <summary>
        /// Key of the toggle action, null or empty when the item toggles nothing
        /// </summary>
        string ActionKey { get; }

    }
}
