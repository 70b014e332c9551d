/*
 * A report item that wraps a nested report; its no-rows and error states each come with their own
 * text box.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface ISubreport : IReportItem
    {
        string NoRowsMessage { get; }
        bool ProcessedWithError { get; }
        IReport Report { get; }
        bool NoRows { get; }
        ITextBox NoRowsTextBox { get; }
        ITextBox ErrorTextBox { get; }
    }
}
