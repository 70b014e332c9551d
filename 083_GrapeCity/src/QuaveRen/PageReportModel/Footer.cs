namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines the structure of a section of the page that repeats at the bottom of each page.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public sealed class Footer : HeaderFooter
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Footer"/> class.
        /// </summary>
        public Footer()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the footer prints at the bottom of the page.
        /// </summary>
        public bool PrintAtBottom { get; set; }
    }
}
