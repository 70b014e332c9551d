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
	/// The section of a section report containing controls that is printed only once
	/// at the beginning of the report, typically containing a company logo and address.
	/// </summary>
	/// <include file='Doc/ReportHeader.xml' path='doc/seealso/reportwizardseealso/*'/>
	[DescriptionRes("Desc_ReportHeader")]
	public class ReportHeader : Section
	{
		#region Public Constructors
		/// <summary>
		/// Initializes new instance of the <see cref="ReportHeader" /> class.
		/// </summary>
		public ReportHeader() : base(SectionType.ReportHeader)
		{
			// Unlike the group sections, this goes through the Height property, so any logic in
			// the base setter runs at construction.
			this.Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value that determines whether a page break is
		/// placed before or after the report header section.
		/// </summary>
		[DescriptionRes("Desc_ReportHeader_NewPage")]
		[Category("Data")]
		[DefaultValue(NewPage.None)]
		public NewPage NewPage
		{
			// Stored only; the break is applied when the report header is laid out.
			get { return m_newPage; }
			set { m_newPage = value; }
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
		[ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
		[Category("Layout")]
		[DescriptionRes("Desc_Section_Height")]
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
