using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a band report item which can hold multiple report items. 
    /// </summary>
    /// <remarks>
    /// Should be used only as child item of <see cref="BandedList"/> custom report item.
    /// </remarks>
    [ToolboxItem(false)]
    public sealed class Band : ReportItem
    {
        /// <summary>
        /// Creates new instance of the <see cref="Band"/> class.
        /// </summary>
        public Band()
        {
            // Style, Visibility and ReportItems start non-null so a band made with the
            // parameterless constructor can be rendered or populated without null checks; the
            // loader overwrites Style and Visibility but only appends to ReportItems.
            Style = new Style();
            Visibility = new Visibility();
            // ReportItems has a private setter, so callers fill this instance rather than
            // replacing it; the loader relies on AddRange into it.
            ReportItems = new ReportItemCollection();
        }
        
        /// <summary>
        /// Gets a collection  of report items.
        /// </summary>
        public ReportItemCollection ReportItems { get; private set; }

        /// <summary>
        /// Tests if a report item can grow until all contents are displayed.
        /// </summary>
        public bool CanGrow { get; set; }

        /// <summary>
        /// Tests if a report item can shrink when its contents are sized to fit.
        /// </summary>
        public bool CanShrink { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this band should start form a new page.
        /// </summary>
        public bool PageBreakAtStart { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this band should end the current page.
        /// </summary>
        public bool PageBreakAtEnd { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this band should repeat on each new page when it is rendered.
        /// </summary>
        /// <value>Default value is <see langword="false"/>.</value>
        public bool RepeatOnNewPage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this band should print at the bottom of the item which contains it.
        /// </summary>
        /// <value>Default value is <see langword="false"/>.</value>
        /// <seealso cref="BandedListGroup.Footer" />
        public bool PrintAtBottom { get; set; }
    }
}
