/*
 * One data point of a series, repeating many ISeries settings such as Explosion, Format, markers,
 * InvertIfNegative and picture options. It also has its own data label and the SecondaryPlot and
 * IsTotal flags.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IPoint
    {
        IDataLabel DataLabel { get; }
        int Explosion { get; set; }
        IChartFormat Format { get; }
        bool Has3DEffect { get; set; }
        bool HasDataLabel { get; set; }
        bool InvertIfNegative { get; set; }
        IChartFormat MarkerFormat { get; }
        int MarkerSize { get; set; }
        MarkerStyle MarkerStyle { get; set; }
        ISeries Parent { get; }
        DrawingPictureType PictureType { get; set; }
        double PictureUnit { get; set; }
        bool SecondaryPlot { get; set; }
        bool IsTotal { get; set; }
    }
}
