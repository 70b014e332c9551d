namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A chart series as the series collection hands it out (SeriesImpl): the members its callers use.</summary>
    public interface ISeries
    {
        AxisGroup AxisGroup { get; }

        ChartType ChartType { get; set; }

        bool ShowLeaderLines { get; set; }

        /// <summary>The x values (categories) as an A1 formula.</summary>
        string XValuesFormula { get; set; }

        bool Visible { get; }

        IDataLabels DataLabels { get; }

        IPoints Points { get; }

        bool ShowDataLabels { get; set; }

        void Delete();
    }
}
