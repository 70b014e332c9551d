/*
 * One gradient stop: its color, position and transparency.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IGradientStop
    {
        IColorFormat Color { get; }
        double Position { get; set; }
        double Transparency { get; set; }
    }
}
