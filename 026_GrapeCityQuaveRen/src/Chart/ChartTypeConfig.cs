using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Describes one chart kind. All values are set once by the internal constructors and are
    /// read-only afterwards, so a config can be shared between charts of the same kind.
    /// </summary>
    public sealed class ChartTypeConfig
    {
        private readonly bool isCategorical;
        private readonly int requiredSeriesCount;
        private readonly KeyValuePair[] propertiesTypes;
        private readonly System.Type coreStyleType;
        private readonly System.Type coreRendererType;
        private readonly bool applyColorPaletteOnDataPoint;
        private readonly ColorPaletteHandler colorPaletteHandler;
        /// <summary>
        /// The private parameterless constructor prevents creating a config without its type data
        /// from outside the class.
        /// </summary>
        private ChartTypeConfig() { }
        /// <summary>
        /// The arguments are stored as given, with no null or range checks.
        /// ApplyColorPaletteOnDataPoint stays false when this overload is used.
        /// </summary>
        internal ChartTypeConfig(System.Type coreRendererType, bool isCategorical, int requiredSeriesCount,
            System.Type coreStyleType, KeyValuePair[] propertiesTypes, ColorPaletteHandler colorPaletteHandler)
        {
            this.isCategorical = isCategorical;
            this.requiredSeriesCount = requiredSeriesCount;
            // The array reference is kept and later returned by PropertiesTypes, so anyone holding
            // it can change the elements of a shared config.
            this.propertiesTypes = propertiesTypes;
            this.coreRendererType = coreRendererType;
            this.coreStyleType = coreStyleType;
            this.colorPaletteHandler = colorPaletteHandler;
        }
        /// <summary>
        /// Use this overload only when the palette must be applied per data point. It runs the
        /// other constructor first, then sets the flag.
        /// </summary>
        internal ChartTypeConfig(System.Type coreRendererType, bool isCategorical, int requiredSeriesCount,
            System.Type coreStyleType, KeyValuePair[] propertiesTypes, ColorPaletteHandler colorPaletteHandler,
           bool applyColorPaletteOnDataPoint) : this(coreRendererType, isCategorical, requiredSeriesCount, coreStyleType, propertiesTypes, colorPaletteHandler)
        {
            this.applyColorPaletteOnDataPoint = applyColorPaletteOnDataPoint;
        }
        /// <summary>
        /// Indicates whether the chart is of XY type.
        /// </summary>
        public bool IsXY { get { return !IsCategorical; } }
        /// <summary>
        /// Indicates whether the chart is of Categorical type.
        /// </summary>
		public bool IsCategorical { get { return isCategorical; } }
        /// <summary>
        /// Gets the number of required data series.
        /// </summary>
		public int RequiredSeriesCount { get { return requiredSeriesCount; } }
        /// <summary>
        /// Gets the array of chart properties and their types.
        /// </summary>
        public KeyValuePair[] PropertiesTypes { get { return propertiesTypes; } }
        /// <summary>
        /// Gets the type of style class inherited from ChartStyle.
        /// </summary>
        public System.Type CoreStyleType { get { return coreStyleType; } }
        /// <summary>
        /// Gets the type inherited from the Renderer class.
        /// </summary>
        public System.Type CoreRendererType { get { return coreRendererType; } }
        /// <summary>
        /// True only when the seven-argument constructor was given true.
        /// </summary>
        public bool ApplyColorPaletteOnDataPoint { get { return applyColorPaletteOnDataPoint; } }
        /// <summary>
        /// Internal, so the palette handler stays out of the public surface. It may be null if the
        /// constructor was given null.
        /// </summary>
        internal ColorPaletteHandler ColorPaletteHandler { get { return colorPaletteHandler; } }
    }
}
