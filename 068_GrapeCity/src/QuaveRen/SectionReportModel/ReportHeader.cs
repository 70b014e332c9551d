using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.General;
namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Represents a report header section.
	/// </summary>
	[DescriptionRes("Desc_ReportHeader")]
	public class ReportHeader : Section
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public ReportHeader() : base(SectionType.ReportHeader) {
			// Starts at the shared report header/footer default height; the same constant backs
			// the ResDefaultValue on Height, so changing one without the other makes the designer
			// show a non-default value as changed.
			Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
		}

		#region Properties
		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new page.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_ReportHeader_NewPage")]
		[Category("Data"), DefaultValue(NewPage.None)]
		public NewPage NewPage {
			get{ return m_newPage; }
			set{ m_newPage = value;}
		}

		/// <summary>
		/// Gets or sets the height of this section. Unit: Inches.
		/// </summary>
        [Category("Layout"), ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float)), DescriptionRes("Desc_Section_Height")]
        public new float Height
        {
            // Redeclared only to attach a per-section default and category; storage and any checks
            // stay in the base Section.Height.
            get { return base.Height; }
            set { base.Height = value; }
        }

		#endregion
	} //end class ReportHeader
} //end namespace GrapeCity.QuaveRen.SectionReportModel
