using Infragistics.Documents.Excel.Charts;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the settings of a geographic map chart.
    /// </summary>
    /// <remarks>
    /// <para>The settings provided for the chart determine how the map chart will behave when a workbook is opened.</para>
    /// </remarks>
    ///
    public class GeographicMapSettings
    {
        internal const string BING_MAP_PROVIDER_GUID = "{E9337A44-BEBE-4D9F-B70C-5C5E7DAFC167}";
        internal const string DEFAULT_ATTRIBUTION = "Powered by Bing";

        internal const string DEFAULT_CULTURE_LANGUAGE = "en-US";
        internal const string DEFAULT_CULTURE_REGION = "US";
        #region Constructors

        /// <summary>
        /// Create a new instance of the GeographicMapSettings class.
        /// </summary>
        /// <param name="cultureLanguage">The culture language of the map tiles.</param>
        /// <param name="cultureRegion">The culture region of the map tiles.</param>
        /// <param name="attribution">The attribution to take credit for the map tiles.</param>
        /// <param name="projection">The projection for the map tiles.</param>
        /// <param name="area">The area of the map to create region mappings for.</param>
        /// <param name="labels">The labels of the map to display in map cells.</param>
        /// <param name="colors">The colors of the map.</param>
        ///
        public GeographicMapSettings ( string cultureLanguage, string cultureRegion, string attribution,
                                       GeographicMapProjection? projection = null, GeographicMappingArea? area = null,
                                       GeographicMapLabels labels = GeographicMapLabels.None, GeographicMapColors colors = null )
        {
            this.CultureLanguage = cultureLanguage;
            this.CultureRegion = cultureRegion;
            this.Attribution = attribution;
            this.Projection = projection;
            this.Area = area;
            this.Labels = labels;
            this.Colors = colors;
        }

        #endregion

        #region Methods

        internal static GeographicMapSettings
        CreateDefault ()
        {
            return new GeographicMapSettings(
                DEFAULT_CULTURE_LANGUAGE,
                DEFAULT_CULTURE_REGION,
                DEFAULT_ATTRIBUTION );
        }

        #endregion

        #region Properties

        #region Public

        internal string Provider
        {
            get
            {
                return BING_MAP_PROVIDER_GUID;
            }
        }

        /// <summary>
        /// Gets the culture language of the map tiles.
        /// </summary>
        /// <remarks>
        /// <para>The culture language of the map tiles must be a string containing two lowercase characters and two uppercase characters.</para>
        /// <para>Examples include <span class="code">"en-US"</span></para>.
        /// </remarks>
        ///
        public string CultureLanguage { get; private set; }

        /// <summary>
        /// Gets the culture region of the map tiles.
        /// </summary>
        /// <remarks>
        /// <para>The culture region of the map tiles must be a string in the appropiate ISO code format.</para>
        /// <para>Examples include <span class="code">"FR"</span> for French, <span class="code">"US"</span> for United States, and <span class="code">"GB"</span> for Great Britain.</para>
        /// </remarks>
        ///
        public string CultureRegion { get; private set; }

        /// <summary>
        /// Gets attribution to take credit for the map tiles.
        /// </summary>
        public string Attribution { get; private set; }

        /// <summary>
        /// Gets the projection for the map tiles.
        /// </summary>
        public GeographicMapProjection? Projection { get; private set; }

        /// <summary>
        /// Gets the area of the map to create region mappings for.
        /// </summary>
        public GeographicMappingArea? Area { get; private set; }

        /// <summary>
        /// Gets the labels of the map to display in map cells.
        /// </summary>
        public GeographicMapLabels Labels { get; private set; }

        /// <summary>
        /// Gets the colors of the map.
        /// </summary>
        public GeographicMapColors Colors { get; private set; }
        #endregion

        #endregion
    }
}
