using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Describes the plot area. Every part is optional and stays null until assigned, so readers
    /// must check each one before use.
    /// </summary>
    internal class PlotAreaModel
    {
        private AxisGroup2 primaryAxes;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public AxisGroup2 PrimaryAxes
        {
            get { return primaryAxes; }
            set { primaryAxes = value; }
        }

        private RefText plotFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText PlotFormat
        {
            get { return plotFormat; }
            set { plotFormat = value; }
        }

        /// <summary>
        /// Walls has its own type while Floor, BackWall and SideWall share MarkerSet, so one value
        /// can be assigned to all three surfaces but not to Walls.
        /// </summary>
        private ChartFormatSet walls;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ChartFormatSet Walls
        {
            get { return walls; }
            set { walls = value; }
        }

        private MarkerSet floor;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerSet Floor
        {
            get { return floor; }
            set { floor = value; }
        }

        private MarkerSet backWall;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerSet BackWall
        {
            get { return backWall; }
            set { backWall = value; }
        }

        private MarkerSet sideWall;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerSet SideWall
        {
            get { return sideWall; }
            set { sideWall = value; }
        }

        /// <summary>
        /// Kept apart from the wall and floor settings, so a chart may carry one without the other.
        /// </summary>
        private PlotAreaModel2 depth3D;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public PlotAreaModel2 Depth3D
        {
            get { return depth3D; }
            set { depth3D = value; }
        }

        /// <summary>
        /// Holds a ChartSeriesModel even though the name suggests options; its contents are not
        /// interpreted here.
        /// </summary>
        private ChartSeriesModel plotOptions;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ChartSeriesModel PlotOptions
        {
            get { return plotOptions; }
            set { plotOptions = value; }
        }

        private RefText dataTableFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText DataTableFormat
        {
            get { return dataTableFormat; }
            set { dataTableFormat = value; }
        }

        /// <summary>
        /// Gridline settings for the plot area as a whole; each axis group keeps its own GridFormat
        /// as well.
        /// </summary>
        private LabelModel2 gridlines;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public LabelModel2 Gridlines
        {
            get { return gridlines; }
            set { gridlines = value; }
        }

        private RefText viewFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText ViewFormat
        {
            get { return viewFormat; }
            set { viewFormat = value; }
        }

        private ExtensionList extensionItems;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList ExtensionItems
        {
            get { return extensionItems; }
            set { extensionItems = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotAreaModel"/> class.
        /// </summary>
        public PlotAreaModel()
        {
        }
    }
}
