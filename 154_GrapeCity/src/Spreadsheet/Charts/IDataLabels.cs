using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a collection of the data labels for a point or series.
    /// </summary>
    public interface IDataLabels
    {
        /// <summary>
        /// Gets the number of DatLabel objects in a collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Represents a single data label within a DataLabel collection.
        /// </summary>
        /// <param name="index">Specifies the index of the data label.</param>
        IDataLabel this[int index] { get; }

        /// <summary>
        /// Deletes the current data labels.
        /// </summary>
        void Delete();
        /// <summary>
        /// Counterpart of IDataLabel.AutoText for the whole collection. Unlike IDataLabel, this
        /// interface has no Text, Formula or position members.
        /// </summary>
        bool AutoText { get; set; }

        /// <summary>
        /// Gets the line format object.
        /// </summary>
        IChartFormat Format { get; }

        /// <summary>
        /// Gets or sets the data labels text horizontal alignment.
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
        /// Gets or sets the position of the data labels.
        /// </summary>
        DataLabelPosition Position { get; set; }

        /// <summary>
        /// Gets or sets the separator used for the data labels on a chart.
        /// </summary>
        string Separator { get; set; }

        /// <summary>
        /// Gets or sets whether a bubble size can be visible for a data label on a chart.
        /// </summary>
        bool ShowBubbleSize { get; set; }

        /// <summary>
        /// Gets or sets whether a category name can be visible for a data label on a chart.
        /// </summary>
        bool ShowCategoryName { get; set; }

        /// <summary>
        /// Gets or sets whether a legend key can be visible for a data label on a chart.
        /// </summary>
        bool ShowLegendKey { get; set; }

        /// <summary>
        /// Gets or sets whether a data label can show its value as a percentage on a chart.
        /// </summary>
        bool ShowPercentage { get; set; }

        /// <summary>
        /// Gets or sets whether range data can be visible for the data labels on a chart.
        /// </summary>
        bool ShowRange { get; set; }

        /// <summary>
        /// Gets or sets whether a series name can be visible for a data label on a chart.
        /// </summary>
        bool ShowSeriesName { get; set; }

        /// <summary>
        /// Gets or sets whether a value can be visible for a data label on a chart.
        /// </summary>
        bool ShowValue { get; set; }

        /// <summary>
        /// Gets or sets whether a drop shadow is drawn around the data labels.
        /// </summary>
        bool Shadow { get; set; }
    }
}
