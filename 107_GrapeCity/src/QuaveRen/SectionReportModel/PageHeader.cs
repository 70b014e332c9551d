using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An instance of the PageHeader class represents a page header section. The page header appears at the
	/// top of every printed page and is found at the top of the Design tab.
	/// </summary>
	[DescriptionResource("Desc_PageHeader")]
	public class PageHeader : Section
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PageHeader()
			: base(Section.SectionType.PageHeader)
		{
			// The page header height is set through the property and uses the page header and
			// footer default, which differs from the report and group defaults.
			Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
		}
		/// <summary>
		/// Height of PageHeader
		/// </summary>
		[DescriptionResource("Desc_Section_Height")]
		[Category("Layout")]
		[ResourceDefaultValue("DefaultPageHeaderFooterHeight", typeof(float))]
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
	/// An instance of the PageFooter class represents a page footer section. The page footer appears at the
	/// bottom of every printed page and is found at the bottom of the Design tab.
	/// </summary>
	[DescriptionResource("Desc_PageFooter")]
	public class PageFooter : Section
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PageFooter(): base(Section.SectionType.PageFooter)
		{
			// The page footer shares DEFAULT_PAGEHF_HEIGHT with the page header, so both bands
			// start equally tall.
			Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
		}
		/// <summary>
		/// Height of PageFooter
		/// </summary>
		[DescriptionResource("Desc_Section_Height")]
		[Category("Layout")]
		[ResourceDefaultValue("DefaultPageHeaderFooterHeight", typeof(float))]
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
