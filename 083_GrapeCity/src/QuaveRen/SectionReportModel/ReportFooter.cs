using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Control = GrapeCity.QuaveRen.PageReportModel.Control;
using GrapeCity.QuaveRen.General;
using SectionCollection = GrapeCity.QuaveRen.SectionReportModel.SectionCollection;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The section of a report that is printed only once at the end of the report,
	/// typically containing totals and summary information.
	/// </summary>
	/// <include file='Doc/ReportFooter.xml' path='doc/seealso/reportwizardseealso/*'/>
	[DescriptionRes("Desc_ReportFooter")]
	public class ReportFooter : Section
	{
		#region Public Constructors
		/// <summary>
		/// Initializes new instance of the <see cref="ReportFooter" /> class.
		/// </summary>
		public ReportFooter() : base(SectionType.ReportFooter)
		{
			// Set through the property, so the base setter runs, unlike the group sections that
			// assign the field.
			this.Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value that determines whether a page break is
		/// placed before or after the report footer section.
		/// </summary>
		[DefaultValue(NewPage.None)]
		[Category("Data")]
		[DescriptionRes("Desc_ReportFooter_NewPage")]
		public NewPage NewPage
		{
			// Stored only; the setter accepts any NewPage value.
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether a report footer section
		/// is printed at the bottom of the page, regardless of where the
		/// last report detail section actually prints.
		/// </summary>
		[DescriptionRes("Desc_ReportFooter_PrintAtBottom")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool PrintAtBottom
		{
			// Stored only; moving the footer to the bottom of the page is done where sections are
			// laid out.
			get { return m_bPrintAtBottom; }
			set { m_bPrintAtBottom = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether all the controls in the report footer
		/// stay together on one page.
		/// </summary>
		[DefaultValue(false)]
		[Category("Behavior")]
		[DescriptionRes("Desc_ReportFooter_KeepTogether")]
		public bool KeepTogether
		{
			// Stored only; the footer is moved as a whole at layout time when this is set.
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}

		/// <summary>
		/// Gets or sets the height of this control.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The fixed height of the control in the current <see cref="Measurement.MeasureUnit"/> 
		/// of the PageDocument owning the control. If you have set the 
		/// <see cref="IRenderingComponent.CanGrow"/> and 
		/// <see cref="IRenderingComponent.CanShrink"/> properties to 
		/// <c>true</c>, this value may be ignored.
		/// </para>
		/// <para>Default value = 0.5 inch.</para>
		/// </remarks>
		/// <value>
		/// The height of the control.
		/// </value>
		[DescriptionRes("Desc_Section_Height")]
		[ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
		[Category("Layout")]
		public new float Height
		{
			// Redeclared only for the report-level designer default; storage stays in the base
			// class.
			get { return base.Height; }
			set { base.Height = value; }
		}
		#endregion

	}
}
