using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.General;
namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Represents a report footer section.
	/// </summary>
	[DescriptionRes("Desc_ReportFooter")]
	public class ReportFooter : Section
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public ReportFooter() : base(SectionType.ReportFooter)
        {
            // Goes through the Height property, so any rules in base Section.Height apply to this
            // starting value too.
            Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
        }

		#region Properties
		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new page.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_ReportFooter_NewPage")]
		[Category("Data"), DefaultValue(NewPage.None)]
		public NewPage NewPage {
			get{ return m_newPage; }
			set{ m_newPage = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section must print at the bottom
		/// of a page, directly above the page footer section. The default value is 'false'
		/// </summary>
		[DescriptionRes("Desc_ReportFooter_PrintAtBottom")]
		[Category("Behavior"), DefaultValue(false)]
		public bool PrintAtBottom {
			// When true, this footer is placed directly above the page footer instead of after the
			// last detail.
			get{ return m_bPrintAtBottom;}
			set{ m_bPrintAtBottom = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section must remain together.
		/// This only applies when 'PrintAtBottom' is set to true.
		/// The default value is 'false'
		/// </summary>
		[DescriptionRes("Desc_ReportFooter_KeepTogether")]
		[Category("Behavior"), DefaultValue(false)]
		public bool KeepTogether {
			// Per the summary, this only takes effect together with PrintAtBottom.
			get{ return m_bKeepTogether;}
			set{ m_bKeepTogether = value;}
		}

		/// <summary>
		/// Gets or sets the height of this section. Unit: Inches.
		/// </summary>
        [Category("Layout"), ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float)), DescriptionRes("Desc_Section_Height")]
        public new float Height
        {
            // Redeclared only to pair Height with the report header/footer default resource; the
            // value lives in the base section.
            get { return base.Height; }
            set { base.Height = value; }
        }

		#endregion
	} //end class ReportFooter
} //end namespace GrapeCity.QuaveRen.SectionReportModel
