/*
 * Contract for a series' formatting: fill and marker formats, marker size and style, labels,
 * smoothing, negative inversion and a parent legend entry.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface ISeriesProperties
    {
        /// <summary>
        /// Format and MarkerFormat are get-only IChartFormat objects, so callers change them in
        /// place and cannot replace them.
        /// </summary>
        IChartFormat Format { get; }
        bool InvertIfNegative { get; set; }
        IChartFormat MarkerFormat { get; }
        int MarkerSize { get; set; }
        MarkerStyle MarkerStyle { get; set; }
        ILegendEntry Parent { get; }
        double PictureUnit { get; set; }
        bool ShowDataLabels { get; set; }
        bool Smooth { get; set; }

        void ClearFormats();

        void Delete();
    }
}
