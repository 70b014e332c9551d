/*
 * Describes one grouping level of a banded list: page-break, section and orphan-control flags, an
 * optional header and footer band, and visibility. BandedListLoader sets these properties from a
 * group element.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class BandedListGroup : ReportComponent
    {
        /// <summary>
        /// Only Visibility gets an instance here, so Header and Footer stay null until they are
        /// assigned; the loader leaves them unset when the config has no matching band element.
        /// </summary>
        public BandedListGroup()
        {
            Visibility = new Visibility();
        }

        public bool PageBreakAtStart
        {
            get;
            set;
        }

        public bool PageBreakAtEnd
        {
            get;
            set;
        }

        public bool PreventOrphanedHeader
        {
            get;
            set;
        }

        public bool PreventOrphanedFooter
        {
            get;
            set;
        }

        public bool NewSection
        {
            get;
            set;
        }

        public bool KeepTogether
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public Band Header
        {
            get;
            set;
        }

        public Band Footer
        {
            get;
            set;
        }

        public Visibility Visibility
        {
            get;
            set;
        }
    }
}
