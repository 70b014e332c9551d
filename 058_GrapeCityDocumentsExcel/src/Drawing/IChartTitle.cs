/*
 * A chart title whose content can be set as Text, through TextFrame, or as Formula or FormulaR1C1,
 * with font, format, orientation, direction and a layout flag.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IChartTitle
    {
        IChart Parent { get; }
        string Text { get; set; }
        ITextFrame TextFrame { get; }
        IFontFormat Font{ get; }
        IChartFormat Format { get; }
        string Formula { get; set; }
        string FormulaR1C1 { get; set; }
        bool IncludeInLayout { get; set; }
        int Orientation { get; set; }
        TextDirection Direction { get; set; }
        void Delete();
    }
}
