namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    /// <summary>
    /// Represents preview settings wrapper.
    /// </summary>
    public sealed class PreviewSettings
    {
        /// <summary>
        /// Gets or sets a number of pages which preview will contain.
        /// </summary>
        public int PreviewPages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a preview uses chunked streaming rendering.
        /// </summary>
        public bool StreamingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a preview is the web viewer.
        /// </summary>
        public bool WebViewer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating id of the form containing preview.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a preview allows freezing.
        /// </summary>
        public bool FrozenEnabled { get; set; }
    }
}
