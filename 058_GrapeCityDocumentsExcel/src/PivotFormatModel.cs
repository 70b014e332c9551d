namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A format of a pivot table: the area it applies to, its action and its differential format.
    /// </summary>
    internal class PivotFormatModel
    {
        public FilterSettings PivotArea { get; set; }

        public PivotFormatType Action { get; set; } = PivotFormatType.Formatting;

        /// <summary>
        /// The differential format's index (-1 = none).
        /// </summary>
        public int DxfId { get; set; } = -1;

        /// <summary>
        /// The format's extension list as read, written back as is.
        /// </summary>
        public string ExtensionXml { get; set; }
    }

    /// <summary>
    /// A chart format of a pivot table (chartFormat): the chart and format it belongs to, whether
    /// it applies to a series, and its area. -1 = not set.
    /// </summary>
    internal class PivotChartFormat
    {
        public int ChartIndex = -1;

        public int FormatIndex = -1;

        public bool IsSeries;

        public FilterSettings PivotArea;
    }

    /// <summary>
    /// A conditional format of a pivot table: its rule, the areas it applies to, scope and type.
    /// </summary>
    internal class ConditionalFormat
    {
        public ConditionalFormatRule2 Rule { get; set; }

        public System.Collections.Generic.List<FilterSettings> PivotAreas { get; set; } = new System.Collections.Generic.List<FilterSettings>();

        public PivotSelectionScope Scope { get; set; } = PivotSelectionScope.Selection;

        public PivotFilterScope Type { get; set; } = PivotFilterScope.None;

        public string ExtensionXml { get; set; }
    }
}
