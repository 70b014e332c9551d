using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents data labels for chart data points or whole data series.
    /// </summary>
    public interface IDataLabel
    {
        /// <summary>
        /// Deletes this single data label. IDataLabels.Delete deletes the whole collection.
        /// </summary>
        void Delete();
        /// <summary>
        /// Also present on IDataLabels, where it applies to the whole collection rather than to one
        /// label.
        /// </summary>
        bool AutoText { get; set; }

        /// <summary>
        /// Gets the character range.
        /// </summary>
        /// <param name="start">Specifies the beginning character position.</param>
        /// <param name="length">Specifies the length of the character range.</param>
        ICharacters Characters(
            int start = 0,
            int length = -1);

        /// <summary>
        /// Gets the line format object.
        /// </summary>
        IChartFormat Format { get; }

        /// <summary>
        /// Gets or sets the data label reference.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">When the cell reference of Formula and FormulaR1C1 are different.</exception>
        string Formula { get; set; }

        /// <summary>
        /// Gets or sets  the data label reference.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">When the cell reference of Formula and FormulaR1C1 are different.</exception>
        string FormulaR1C1 { get; set; }

        /// <summary>
        /// Gets or sets the data lable left in points.
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// Gets or sets the data lable top in points.
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// Gets the data label height in points.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Gets the data label width in points.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the data label text horizontal alignment.
        /// </summary>
        HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Gets or sets the data label text vertical alignment.
        /// </summary>
        VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Gets or sets the data labels' number format.
        /// </summary>
        string NumberFormat { get; set; }

        /// <summary>
        /// Gets or sets whether the number format is linked to the cell references.
        /// </summary>
        bool NumberFormatLinked { get; set; }

        /// <summary>
        /// Gets or sets the data label text orientation. Orientation is the orientation of the selected text.
        /// </summary>
        double Orientation { get; set; }

        /// <summary>
        /// Gets or sets the direction that the text is drawn on.
        /// </summary>
        GrapeCity.Spreadsheet.Drawing.TextOrientation TextOrientation { get; set; }

        /// <summary>
        /// Gets or sets the position of the data label.
        /// </summary>
        DataLabelPosition Position { get; set; }

        /// <summary>
        /// Gets or sets the separator used for the data labels on a chart.
        /// </summary>
        string Separator { get; set; }

        /// <summary>
        /// Gets or sets whether or not a drop shadow is drawn around the data labels on a chart.
        /// </summary>
        bool Shadow { get; set; }

        /// <summary>
        /// Gets or sets whether the bubble size is visible for the data labels on the chart.
        /// </summary>
        bool ShowBubbleSize { get; set; }

        /// <summary>
        /// Gets or sets whether the category name is visible for a data label on a chart.
        /// </summary>
        bool ShowCategoryName { get; set; }

        /// <summary>
        /// Gets or sets whether the legend key is visible for a data label on a chart.
        /// </summary>
        bool ShowLegendKey { get; set; }

        /// <summary>
        /// Gets or sets whether a data label can show its value as a percentage on the chart.
        /// </summary>
        bool ShowPercentage { get; set; }

        /// <summary>
        /// Gets or sets whether range data is visible for the data label on the chart.
        /// </summary>
        bool ShowRange { get; set; }

        /// <summary>
        /// Gets or sets whether the series name is visible for a data label on the chart.
        /// </summary>
        bool ShowSeriesName { get; set; }

        /// <summary>
        /// Gets or sets whether the the value is visible for a data label on the chart.
        /// </summary>
        bool ShowValue { get; set; }

        /// <summary>
        /// Gets or sets the text in a data label.
        /// </summary>
        string Text { get; set; }
    }
}
