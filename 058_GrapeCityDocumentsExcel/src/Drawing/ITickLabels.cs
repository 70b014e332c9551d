/*
 * The tick labels of an axis: font, number format with its linked flag, offset, orientation and
 * text direction.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ITickLabels
    {
        IFontFormat Font { get; }
        string NumberFormat { get; set; }
        bool NumberFormatLinked { get; set; }
        int Offset { get; set; }
        int Orientation { get; set; }
        TextDirection Direction { get; set; }
        IAxis Parent { get; }
    }
}
