using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The data labels of one series, enumerable and indexable as single IDataLabel items. Settings
    /// for the whole set cover text, number format, position, separator, which parts to show,
    /// leader lines, orientation and direction.
    /// </summary>
    public interface IDataLabels: IEnumerable<IDataLabel>
    {
        bool AutoText { get; set; }
        int Count { get; }
        IFontFormat Font { get; }
        IChartFormat Format { get; }
        /// <summary>
        /// NumberFormat comes with a NumberFormatLinked flag, in the same way as on ITickLabels.
        /// </summary>
        string NumberFormat { get; set; }
        bool NumberFormatLinked { get; set; }
        ISeries Parent { get; }
        DataLabelPosition Position { get; set; }
        string Separator { get; set; }
        bool ShowBubbleSize { get; set; }
        bool ShowCategoryName { get; set; }
        bool ShowLegendKey { get; set; }
        bool ShowPercentage { get; set; }
        bool ShowSeriesName { get; set; }
        bool ShowValue { get; set; }
        bool ShowLeaderLines { get; set; }
        IChartLines LeaderLines { get; }
        IDataLabel this[int index] { get; }
        int Orientation { get; set; }
        TextDirection Direction { get; set; }
    }
}
