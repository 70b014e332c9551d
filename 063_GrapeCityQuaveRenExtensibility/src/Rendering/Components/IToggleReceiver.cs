namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{    
    /// <summary>
    /// Item whose visibility is switched by an IToggleController named by ToggleItem;
    /// ToggleInstance links it to that controller.
    /// </summary>
    public interface IToggleReceiver
    {
        /// <summary>
        /// Displays or hides the report item
        /// </summary>
        void ChangeVisibility();

        /// <summary>
        /// Sets visibility state related to toggle state
        /// </summary>
        void SetVisibility(bool flipOriginalState);

        /// <summary>
        /// Toggle controller for given receiver
        /// </summary>
        IToggleController ToggleInstance { get; set; }

        /// <summary>
        /// Name of ReportItem which controls the visibility
        /// </summary>
        string ToggleItem { get; }

        /// <summary>
        /// Visibility of ReportItem
        /// </summary>
        bool Hidden { get; }

        /// <summary>
        /// Visibility of ReportItem
        /// </summary>
        bool OwnHidden { get; }

        /// <summary>
        /// Logic to subscribe on toggle events
        /// </summary>
        void Subscribe();
    }
}
