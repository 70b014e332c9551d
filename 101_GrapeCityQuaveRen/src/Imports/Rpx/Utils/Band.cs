using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    /// <summary>
    /// One band of a banded list, used as the header, footer or details band of the list or as a
    /// header or footer of a group.
    /// </summary>
    internal class Band : ReportItem
    {
        /// <summary>
        /// Visibility and ReportItems are created here because the XML serializer reads
        /// Visibility.Hidden and iterates ReportItems for every band it writes.
        /// </summary>
        public Band()
        {
            Style = new Style();
            Visibility = new Visibility();
            ReportItems = new ReportItemCollection();
        }

        /// <summary>
        /// Gets or sets a value indicating whether a Header or Footer band can expand to fit its contents.
        /// </summary>
        public bool CanGrow { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a Header or Footer band can compress to remove empty area below its contents.
        /// </summary>
        public bool CanShrink { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to have a page break at the start of a Header or Footer band.
        /// </summary>
        public bool PageBreakAtStart { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to have a page break at the end of a Header or Footer band.
        /// </summary>
        public bool PageBreakAtEnd { get; set; }

        /// <summary>
        /// Indicates whether repeats a Header band <see cref="BandedList"/> cell on each new page.
        /// </summary>
        public bool RepeatOnNewPage { get; set; }

        /// <summary>
        /// Indicates whether prints a Footer at the bottom of the page regardless of the contents of the BandedList or Group.
        /// </summary>
        public bool PrintAtBottom { get; set; }

        /// <summary>
        /// Gets collection of <see cref="ReportItem"/> objects.
        /// </summary>
        public ReportItemCollection ReportItems { get; private set; }
    }
}
