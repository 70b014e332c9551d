using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.General;
namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Represents a page header section.
	/// </summary>
	[DescriptionRes("Desc_PageHeader")]
	public class PageHeader : Section
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public PageHeader() : base(SectionType.PageHeader) 
        {
            // Goes through the Height property so any rules in base Section.Height apply; the
            // value is shared with PageFooter.
            Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
        }

		#region Properties
		/// <summary>
		/// Gets or sets the height of this section. Unit: Inches.
		/// </summary>
        [Category("Layout"), ResDefaultValue("DefaultPageHeaderFooterHeight", typeof(float)), DescriptionRes("Desc_Section_Height")]
        public new float Height
        {
            // Redeclared only to pair Height with the page header/footer default resource; the
            // value lives in the base section.
            get { return base.Height; }
            set { base.Height = value; }
        }

		#endregion
	} //end class PageHeader
} //end namespace GrapeCity.QuaveRen.SectionReportModel
