namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{    
    /// <summary>
    /// Item whose visibility is switched by an IToggleController named by ToggleItem;
    /// ToggleInstance links it to that controller.
    /// </summary>
    public interface IToggleReceiver
    {
        /// <summary>
        /// Name of ReportItem which controls the visibility
        /// </summary>
        string ToggleItem { get; }

        /// <summary>
        /// Visibility of ReportItem
        /// </summary>
        bool Hidden { get; }

    }
}
