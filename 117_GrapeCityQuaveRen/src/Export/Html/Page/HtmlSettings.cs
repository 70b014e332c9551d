using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
  /// <summary>
  /// Page HTML Export settings.
  /// </summary>
  public sealed class HtmlSettings
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="HtmlSettings"/> class.
    /// </summary>
    public HtmlSettings()
    {
      // These assignments must agree with the DefaultValue attributes below, which describe the
      // same defaults for the properties.
      Target = TargetDeviceKind.Screen;
      StyleStream = true;
      OutputTOC = true;
      RenderingEngine = RenderingEngine.Mixed;
      // -1 is the documented default for the finish page and is distinct from any real page
      // number.
      EndPage = -1;
      // Created once here and never replaced, since the setter is private; callers change its
      // properties instead.
      PreviewSettings = new PreviewSettings();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HtmlSettings"/> class.
    /// </summary>
    /// <param name="settings">Export settings.</param>
    public HtmlSettings(NameValueCollection settings) : this()
    {
      // Defaults are set first by the chained constructor, so only the keys present in the
      // collection override them, and a null collection leaves every default in place.
      settings = settings ?? new NameValueCollection();
      // Unlike EmailSettings, the first flag passed to ApplyTo here is true.
      settings.ApplyTo(this,true,true);
    }

    /// <summary>
    /// Gets or sets the render mode for the HTML document.
    /// </summary>
    [DefaultValue(RenderMode.Paginated)]
    public RenderMode Mode { get; set; }

    /// <summary>
    /// A target window to display a page when a hyperlink action assigned to a report item or a table of contents has been clicked.
    /// </summary>
    [DefaultValue(null)]
    public string LinkTarget { get; set; }

    /// <summary>
    /// Determines whether to generate MIME Encapsulation of Aggregate HTML Documents (MHT) output.
    /// </summary>
    [DefaultValue(false)]
    public bool MhtOutput { get; set; }

    /// <summary>
    /// Determines whether to generate an HTML fragment of the document.
    /// </summary>
    [DefaultValue(false)]
    public bool Fragment { get; set; }

    /// <summary>
    /// Determines whether to store the page style in a style stream.
    /// </summary>
    [DefaultValue(true)]
    public bool StyleStream { get; set; }

    /// <summary>
    /// Determines whether to render images as separate streams or embed them into an HTML source (if possible).
    /// </summary>
    [DefaultValue(false)]
    public bool EmbedImages { get; set; }

    /// <summary>
    /// Determines whether to output a Table of Contents on the first page of HTML document.
    /// </summary>
    [DefaultValue(true)]
    public bool OutputTOC { get; set; }

    /// <summary>
    /// Gets or sets the rendering engine.
    /// </summary>
    [DefaultValue(RenderingEngine.Mixed)]
    public RenderingEngine RenderingEngine { get; set; }
        
    /// <summary>
    /// Determines whether to render the page's size the same as its physical size.
    /// </summary>
    public bool IncludePageMargins { get; set; }

    /// <summary>
    /// Gets or sets the start page to render to an HTML document.
    /// </summary>
    public int StartPage { get; set; }

    /// <summary>
    /// Gets or sets the finish page to render to an HTML document.
    /// </summary>
    /// <remarks>Default value: -1.</remarks>
    [DefaultValue(-1)]
    public int EndPage { get; set; }

    /// <summary>
    /// Gets or sets the device target.
    /// </summary>
    [DefaultValue(TargetDeviceKind.Screen)]
    public TargetDeviceKind Target { get; set; }
        
    /// <summary>
    /// Gets or sets wheather the professional edition is used.
    /// </summary>
    public bool ProfessionalEdition { get; set; }

    /// <summary>
    /// Gets or sets preview settings.
    /// </summary>
    public PreviewSettings PreviewSettings { get; private set; }

    /// <summary>
    /// Gets or sets the prefix to all css class names.
    /// </summary>
    public string StylePrefix { get; set; }
  }
}
