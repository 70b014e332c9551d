namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The label of one data point or trendline (IDataLabels[index], IPoint.DataLabel): the
    /// members its two implementations (the point label and the trendline label) share.
    /// </summary>
    public interface IDataLabel
    {
        bool AutoText { get; set; }
        IFontFormat Font { get; }
        IChartFormat Format { get; }
        string NumberFormat { get; set; }
        bool NumberFormatLinked { get; set; }
        /// <summary>The point or trendline the label belongs to.</summary>
        object Parent { get; }
        DataLabelPosition Position { get; set; }
        string Separator { get; set; }
        bool ShowBubbleSize { get; set; }
        bool ShowCategoryName { get; set; }
        bool ShowLegendKey { get; set; }
        bool ShowPercentage { get; set; }
        bool ShowSeriesName { get; set; }
        bool ShowValue { get; set; }
        string Text { get; set; }
        int Orientation { get; set; }
        TextDirection Direction { get; set; }
        ITextFrame TextFrame { get; }
        void Delete();
    }
}
