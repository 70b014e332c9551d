using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Control = GrapeCity.QuaveRen.PageReportModel.Control;
using GrapeCity.QuaveRen.General;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The section of a report printed at the end of each group of related detail records.
	/// </summary>
	/// <include file='Doc/GroupFooter.xml' path='doc/seealso/reportwizardseealso/*'/>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class is copied from the 'Original' project.")]
	public class GroupFooter : Section
	{
		#region Public Constructors
		/// <summary>
		/// Initializes new instance of the <see cref="GroupFooter" /> class.
		/// </summary>
		public GroupFooter() : base(SectionType.GroupFooter)
		{
			// Writes the field directly, as in GroupHeader, so the base Height setter does not run
			// during construction.
			this.m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}

		#endregion

		#region Public Properties



		/// <summary>
		/// Gets or sets a value that determines whether a page break is placed
		/// before or after the group footer section, or before or after a section.
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_NewPage")]
		[DefaultValue(NewPage.None)]
		[Category("Behavior")]
		public NewPage NewPage
		{
			// Stored as given; the setter accepts any NewPage value without checks.
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether a column break is placed
		/// before or after the group footer section, or before or after a section.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_NewColumn")]
		[DefaultValue(NewColumn.None)]
		public NewColumn NewColumn
		{
			// Column breaks have an effect only when the report lays out more than one column.
			get { return m_newColumn; }
			set { m_newColumn = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the group footer section
		/// stays next to the Page footer section at the bottom of the page or on the next page if
		/// there is not enough room.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_PrintAtBottom")]
		[DefaultValue(false)]
		public bool PrintAtBottom
		{
			// Stored only; pushing the footer down next to the page footer happens in the layout
			// code.
			get { return m_bPrintAtBottom; }
			set { m_bPrintAtBottom = value; }
		}


		/// <summary>
		/// Gets or sets a value that determines whether the printing of the detail section
		/// flows in columns.
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_ColumnLayout")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool ColumnLayout
		{
			// Defaults to true; the designer serializes it only when it is false.
			get { return m_bColumnLayout; }
			set { m_bColumnLayout = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether all rows in the section
		/// print on the same page.
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_KeepTogether")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool KeepTogether
		{
			// Stored as given; the section is moved as a whole at layout time when this is set.
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets the height of this control.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The fixed height of the control in the current <see cref="Measurement.MeasureUnit"/>  of the PageDocument owning the control. 
		/// If you have set the <see cref="IRenderingComponent.CanGrow"/> and 
		/// <see cref="IRenderingComponent.CanShrink"/> properties to 
		/// <c>true</c>, this value may be ignored.
		/// </para>
		/// <para>
		/// Default value = 0.5 inch.
		/// </para>
		/// </remarks>
		/// <value>The height of the control.</value>
		[Category("Layout")]
		[DescriptionRes("Desc_Section_Height")]
		[ResDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			// Hides the base Height only to supply the group default for the designer; the value
			// itself is kept by the base.
			get { return base.Height; }
			set { base.Height = value; }
		}
		#endregion

	}

}
