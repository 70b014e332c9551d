using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    /// <summary>
    /// Represents settings used by the HTML renderer.
    /// </summary>
    public sealed class HtmlSettings : ISettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlSettings"/> class getting default values for the settings.
        /// </summary>
        public HtmlSettings()
        {
            // DefaultValue attributes set nothing themselves. These assignments make a new
            // instance match the attributes that declare a non-default value.
            Target = TargetDeviceKind.Viewer;
            StyleStream = true;
            OutputTOC = true;
            RenderingEngine = RenderingEngine.Mixed;
            // EndPage starts at -1, matching its DefaultValue attribute.
            EndPage = -1;
            // PreviewSettings has a private setter, so this is the only instance. Every
            // constructor chains here, so it is never null on a constructed object.
            PreviewSettings = new PreviewSettings();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlSettings"/> class with values defined by obsolete NameValueCollection instead of API.
        /// </summary>
        /// <param name="settings">A name-value pair collection that contains the property values storing in it.</param>
        public HtmlSettings(NameValueCollection settings) : this()
        {
            // A null collection is replaced by an empty one, so ApplyTo always receives an
            // instance. Values it applies override the defaults that this() set first.
            settings = settings ?? new NameValueCollection();
            settings.ApplyTo(this, true, true);
        }

        /// <summary>
        /// Gets or sets the render mode of the output.
        /// </summary>
        [DefaultValue(RenderMode.Paginated)]
        public RenderMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the anchor element target while navigating by links with html.
        /// </summary>
        [DefaultValue(null)]
        public string LinkTarget { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether rendered output is an MHT that contains an HTML file and its headers and separators.
        /// </summary>
        [DefaultValue(false)]
        public bool MhtOutput { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only a fragment of the HTML document is produced, without the document start and end.
        /// </summary>
        [DefaultValue(false)]
        public bool Fragment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether styles are written to a separate stream.
        /// </summary>
        [DefaultValue(true)]
        public bool StyleStream { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether images are output as data streams.
        /// </summary>
        [DefaultValue(false)]
        public bool EmbedImages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a table of contents is generated.
        /// </summary>
        [DefaultValue(true)]
        public bool OutputTOC { get; set; }

        /// <summary>
        /// Gets or sets the type of output for chart.
        /// </summary>
        public DataOutputType OutputChart { get; set; }

        /// <summary>
        /// Gets or sets a rendering engine type.
        /// </summary>
        [DefaultValue(RenderingEngine.Mixed)]
        public RenderingEngine RenderingEngine { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include page margins in the rendered output.
        /// </summary>
        public bool IncludePageMargins { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates the beginning of the page range to process.
        /// </summary>
        public int StartPage { get; set; }


        /// <summary>
        /// Gets or sets a value that indicates the end of the page range to process.
        /// </summary>
        [DefaultValue(-1)]
        public int EndPage { get; set; }

        /// <summary>
        /// Gets or sets the kind of the device for which the output is produced.
        /// </summary>
        [DefaultValue(TargetDeviceKind.Viewer)]
        public TargetDeviceKind Target { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include the professional edition functionality.
        /// </summary>
        public bool ProfessionalEdition { get; set; }

        /// <summary>
        /// Gets a <see cref="PreviewSettings"/> object that contains preview parameters.
        /// </summary>
        public PreviewSettings PreviewSettings { get; private set; }

        /// <summary>
        /// Gets or sets the text added at the beginning of all classes names in the output.
        /// </summary>
        public string StylePrefix { get; set; }

        /// <summary>
        /// The settings by name, the preview settings' among them (as the viewers' export reads them).
        /// </summary>
        NameValueCollection ISettings.GetSettings()
        {
            var settings = new NameValueCollection();
            settings.UpdateSettings(this);
            settings.UpdateSettings(PreviewSettings);
            return settings;
        }

        void ISettings.ApplySettings(NameValueCollection settings)
        {
            (settings ?? new NameValueCollection()).ApplyTo(this, true, true);
        }
    }
}
