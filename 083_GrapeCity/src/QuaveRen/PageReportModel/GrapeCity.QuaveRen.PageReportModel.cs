namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Description of BandLayoutOptions.
    /// </summary>
    public class BandLayoutOptions
    {
        /// <summary>
        /// Gets or sets the RowCount property
        /// </summary>
		public int RowCount { get; set; }

        /// <summary>
        /// Gets or sets the ColumnCount property
        /// </summary>
        public int ColumnCount { get; set; }

        /// <summary>
        /// Gets or sets the CoverFlow BandLayout option
        /// </summary>
        public CoverFlow CoverFlow { get; set; }

        /// <summary>
        /// Gets or sets the PlayAxis BandLayout option
        /// </summary>
        public PlayAxis PlayAxis { get; set; }

        /// <summary>
        /// Gets or sets the TabStrip BandLayout option
        /// </summary>
        public TabStrip TabStrip { get; set; }
    }

    /// <summary>
    /// Description of TabStrip.
    /// </summary>
    public class TabStrip
    {
        /// <summary>
        /// Gets or sets the property NavigationItem of TabStrip.
        /// </summary>
        public NavigationItem NavigationItem { get; set; }

        /// <summary>
        /// Gets or sets the property Slider of TabStrip.
        /// </summary>
        public Slider Slider { get; set; }
    }

    /// <summary>
    /// Description of PlayAxis.
    /// </summary>
    public class PlayAxis
    {
        /// <summary>
        /// Gets or sets the property Slider of PlayAxis.
        /// </summary>
        public Slider Slider { get; set; }

        /// <summary>
        /// Gets or sets the property DockingOption of PlayAxis.
        /// </summary>
        public string DockingOption { get; set; }
    }

    /// <summary>
    /// Description of CoverFlow.
    /// </summary>
    public class CoverFlow
    {
        /// <summary>
        /// Gets or sets the property NavigationItem of CoverFlow.
        /// </summary>
        public NavigationItem NavigationItem { get; set; }

        /// <summary>
        /// Gets or sets the property Slider of CoverFlow.
        /// </summary>
        public Slider Slider { get; set; }
    }

    /// <summary>
    /// Description of Slider.
    /// </summary>
    public class Slider
    {
        /// <summary>
        /// Gets or sets the property Hidden of Slider.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the property LabelData of Slider.
        /// </summary>
        public LabelData LabelData { get; set; }
    }

    /// <summary>
    /// Description of LabelData.
    /// </summary>
    public class LabelData
    {
        /// <summary>
        /// Gets or sets the property DataSetName of LabelData.
        /// </summary>
        public string DataSetName { get; set; }

        /// <summary>
        /// Gets or sets the property Key of LabelData.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the property label of LabelData.
        /// </summary>
        public string Label { get; set; }
    }

    /// <summary>
    /// Description of NavigationItem.
    /// </summary>
    public class NavigationItem
    {
        /// <summary>
        /// Gets or sets the property ReportItemReference of NavigationItem.
        /// </summary>
        public string ReportItemReference { get; set; }

        /// <summary>
        /// Gets or sets the property ReportItem of NavigationItem.
        /// </summary>
        public ReportItem ReportItem { get; set; }
    }
}
