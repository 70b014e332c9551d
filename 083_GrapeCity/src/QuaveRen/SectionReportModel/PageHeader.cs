using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.ComponentModel;
using Control = GrapeCity.QuaveRen.PageReportModel.Control;
using GrapeCity.QuaveRen.General;
using SectionCollection = GrapeCity.QuaveRen.SectionReportModel.SectionCollection;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The section of a report that is printed at the top of each page.
	/// </summary>
	/// <include file='Doc/PageHeader.xml' path='doc/seealso/reportwizardseealso/*'/>
	[DescriptionRes("Desc_PageHeader")]
	public class PageHeader : Section
	{
		#region Public Constructors
		/// <summary>
		/// Initializes new instance of the <see cref="PageHeader" /> class.
		/// </summary>

		public PageHeader() : base(SectionType.PageHeader)
		{
			// Set through the property, so the base Height setter runs during construction.
			this.Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
		}

		#endregion

		#region Public Properties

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
		[Category("Layout")]
		[DescriptionRes("Desc_Section_Height")]
		[ResDefaultValue("DefaultPageHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			// Redeclared only to attach the page-level designer default; storage stays in the base
			// class.
			get { return base.Height; }
			set { base.Height = value; }
		}
		#endregion

	}
}
