namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines the structure of a section of the page that repeats at the top of each page.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public sealed class Header : HeaderFooter
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Header"/> class.
        /// </summary>
        public Header()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the header is fixed.
        /// </summary>
        public bool FixedHeader { get; set; }
    }
}
