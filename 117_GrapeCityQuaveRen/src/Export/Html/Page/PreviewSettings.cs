namespace GrapeCity.QuaveRen.Export.Html.Page
{
  /// <summary>
  /// Represents settings for Html rendering in streaming proccess.
  /// </summary>
  public sealed class PreviewSettings
  {
    /// <summary>
    /// Gets or sets the number of pages needed to generate.
    /// </summary>
    public int PreviewPages { get; set; }

    /// <summary>
    /// Gets or sets wheather rendering should be done by parts.
    /// </summary>
    public bool StreamingEnabled { get; set; }

    /// <summary>
    /// Gets or sets wheather Html is rendering for web viewer.
    /// </summary>
    public bool WebViewer { get; set; }

    /// <summary>
    /// Gets or sets the unique name of the control.
    /// </summary>
    public string ClientId { get; set; }
  }
}
