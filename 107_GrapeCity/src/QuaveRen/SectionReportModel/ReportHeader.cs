using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An instance of the ReportHeader class represents the report header. 
	/// The report header appears at the top of every report, before the page header.
	/// </summary>
	[DescriptionResource("Desc_ReportHeader")]
	public class ReportHeader : Section
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ReportHeader()
            : base(Section.SectionType.ReportHeader)
		{
            // The constructor goes through the Height property rather than the field, so any
            // handling in the base Height setter also applies to the initial header height.
            Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
		}

        /// <summary>
        /// Property to set/get NewPage setting for ReportHeader
        /// </summary>
        [DefaultValue(NewPage.None)]
        [DescriptionResource("Desc_ReportHeader_NewPage")]
        [Category("Data")]
        public NewPage NewPage
        {
            get { return m_newPage; }
            set { m_newPage = value; }
        }
        /// <summary>
        /// Height of ReportHeader
        /// </summary>
        [DescriptionResource("Desc_Section_Height")]
        [Category("Layout")]
		[ResourceDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			get 
			{
				return base.Height;
			}
			set 
			{
				base.Height = value;
			}
		}
    }
    /// <summary>
    /// An instance of the ReportFooter class represents the report footer. 
    /// The report footer appears at the bottom of every report, after the page footer.
    /// </summary>
    [DescriptionResource("Desc_ReportFooter")]
    public class ReportFooter : Section
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReportFooter()
            : base(Section.SectionType.ReportFooter)
        {
            // The footer starts at the same default height as the report header, and this also
            // goes through the base Height setter.
            Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
        }

        /// <summary>
        /// Property to set/get NewPage setting for ReportFooter
        /// </summary>
        [DefaultValue(NewPage.None)]
        [DescriptionResource("Desc_ReportFooter_NewPage")]
        [Category("Data")]
        public NewPage NewPage
        {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

        /// <summary>
        /// Property to set/get PrintAtBottom flag for ReportFooter
        /// </summary>
        [DefaultValue(false)]
        [DescriptionResource("Desc_ReportFooter_PrintAtBottom")]
        [Category("Behavior")]
        public bool PrintAtBottom
        {
            // Setting PrintAtBottom only stores the flag. This class does not act on it.
            get { return m_bPrintAtBottom; }
            set { m_bPrintAtBottom = value; }
        }

        /// <summary>
        /// Gets / sets a value that determines whether the section should stay together on one page.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionResource("Desc_ReportFooter_KeepTogether")]
        [Category("Behavior")]
        public bool KeepTogether
        {
            get { return m_bKeepTogether; }
            set { m_bKeepTogether = value; }
        }

        /// <summary>
        /// Height of ReportFooter
        /// </summary>
        [DescriptionResource("Desc_Section_Height")]
        [Category("Layout")]
		[ResourceDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			get 
			{
				return base.Height;
			}
			set 
			{
				base.Height = value;
			}
		}
    }
}
