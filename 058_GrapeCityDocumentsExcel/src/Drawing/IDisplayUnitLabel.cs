/*
 * The display-unit label of an axis, with settable text, font, format, text frame and a Delete
 * method.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IDisplayUnitLabel
    {
        IAxis Parent { get; }
        IFontFormat Font { get; }
        IChartFormat Format { get; }
        string Text { get; set; }
        ITextFrame TextFrame { get; }
        void Delete();
    }
}
