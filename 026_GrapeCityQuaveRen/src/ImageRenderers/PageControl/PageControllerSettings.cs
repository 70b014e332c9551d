using System.ComponentModel;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;

namespace GrapeCity.QuaveRen.ImageRenderers.PageControl
{
    /// <summary>
    /// Class providing settings to user control with redering and paging functionality.
    /// </summary>
    public class PageControllerSettings
    {
        /// <summary>
        /// initialize a new instance of this class. 
        /// </summary>
        public PageControllerSettings()
        {
            // Defaults show every page on its own physical page, paginated, without widening pages
            // to the client width.
            PrintLayoutMode = PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage;
            StartPage = 0;
            // int.MaxValue stands for "through the last page", so a range check passes for any
            // document length. The DefaultValue(0) on EndPage does not match this value, so
            // designer serialization may treat the constructor value as non-default.
            EndPage = int.MaxValue;
            // Margin and page size strings stay null here, so no custom margins or page size are
            // applied until a caller sets them.
            IsPaginated = true;
            SizeToFit = false;
        }
        /// <summary>
        /// Gets or sets the print layout mode for this <see cref="PageControllerSettings"/>.
        /// </summary>
        [DefaultValue(PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage)]
        public PrintLayoutMode PrintLayoutMode { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether page widths should change
        /// to align with the client width.
        /// </summary>
        [DefaultValue(false)]
        public bool SizeToFit { get; set; }
        /// <summary>
        /// Gets or sets a value indicating the first page to display.
        /// </summary>
        /// <value>
        /// The first page to display. The default is first page.
        /// </value>
        [DefaultValue(0)]
        public int StartPage { get; set; }
        /// <summary>
        /// Gets or sets a value indicating the end page to display.
        /// </summary>
        /// <value>
        /// The end page to display. The default is last page.
        /// </value>
        [DefaultValue(0)]
        public int EndPage { get; set; }
        /// <summary>
        /// Indicate wheither report document should be paginated or not. Default value is true.
        /// </summary>
        [DefaultValue(true)]
        public bool IsPaginated { get; set; }

       /// <summary>
       /// Gets or sets a value, specifying a custom margin top value in inches.
       /// </summary>
        public string MarginTop { get; set; }
        /// <summary>
        /// Gets or sets a value, specifying a custom margin left value in inches.
        /// </summary>
        public string MarginLeft { get; set; }
        /// <summary>
        /// Gets or sets a value, specifying a custom margin right value in inches.
        /// </summary>
        public string MarginRight { get; set; }
        /// <summary>
        /// Gets or sets a value, specifying a custom margin bottom value in inches.
        /// </summary>
        public string MarginBottom { get; set; }
        /// <summary>
        /// Gets or sets a value, specifying a simple page height with current unit.
        /// </summary>
        public string PageHeight { get; set; }
        /// <summary>
        /// Gets or sets a value, specifying a simple page width with current unit.
        /// </summary>
        public string PageWidth { get; set; }
    }
}
