namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Defines the components of a hosted report as a child-object of the main (or currently executing) report.
    /// </summary>
    public interface ISubreport : IReportItem
    {
        /// <summary>
        /// Gets the message that appears when the hosted report has no data to display.
        /// </summary>
        string NoRowsMessage { get; }

        /// <summary>
        /// Gets whether the current report item was processed with error.
        /// </summary>
        bool ProcessedWithError { get; }

        /// <summary>
        /// Returns the embedded report.
        /// </summary>
        IReport Report { get; }

        /// <summary>
        /// Gets whether the hosted report has no data to display.
        /// </summary>
        bool NoRows { get; }
 
        /// <summary>
        /// Returns a subreport NoRows textbox with NoRowsMessage.
        /// </summary>
        ITextBox NoRowsTextBox { get; }

        /// <summary>
        /// Returns an error message text box.
        /// </summary>
        ITextBox ErrorTextBox { get; }
    }
}
