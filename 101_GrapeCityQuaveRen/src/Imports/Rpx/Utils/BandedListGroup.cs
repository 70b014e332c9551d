using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    /// <summary>
    /// A grouping level of a banded list with its own header and footer bands.
    /// BandedListXmlSerializer writes only Name, Header and Footer of a group; the other flags stay
    /// on the model.
    /// </summary>
    internal class BandedListGroup : ReportComponent
    {
        /// <summary>
        /// Visibility starts non-null. Header and Footer may stay null, and the serializer then
        /// writes the group element without them.
        /// </summary>
        public BandedListGroup()
        {
            Visibility = new Visibility();
        }
        /// <summary>
        /// Gets or sets a value that indicates whether to have a page break at the start of a BandedList group <see cref="BandedListGroup"/>.
        /// </summary>
        public bool PageBreakAtStart { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to have a page break at the end of a BandedList group <see cref="BandedListGroup"/>.
        /// </summary>
        public bool PageBreakAtEnd { get; set; }

        /// <summary>
        /// Gets or sets whether Header band keeps in one batch with the following Footer, Detail or subgroup bands.
        /// </summary>
        public bool PreventOrphanedHeader { get; set; }

        /// <summary>
        /// Gets or sets whether Footer band keeps in one batch with the following Header band.
        /// It is applicable to a group only.
        /// </summary>
        public bool PreventOrphanedFooter { get; set; }

        /// <summary>
        /// Gets or sets whether a group starts on a new pagination section if a section is defined.
        /// </summary>
        public bool NewSection { get; set; }

        /// <summary>
        /// Gets or sets whether groups of the BandedList keep in the same batch
        /// with all internal rows, footers and adjacent groups' headers and footers.
        /// </summary>
        public bool KeepTogether { get; set; }


        /// <summary>
        /// Gets or sets an identifying name of the group.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a Header band of the group.
        /// </summary>
        public Band Header { get; set; }

        /// <summary>
        /// Gets or sets a Footer band of the group.
        /// </summary>
        public Band Footer { get; set; }

        /// <summary>
        /// Gets or sets visibility state of the group.
        /// </summary>
        public Visibility Visibility { get; set; }
    }
}
