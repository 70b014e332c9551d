using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.General;
using Control = GrapeCity.QuaveRen.PageReportModel.Control;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The section of a report repeated at the start of each group of related detail records.
	/// </summary>
	/// <include file='Doc/GroupHeader.xml' path='doc/seealso/reportwizardseealso/*'/>
	[DescriptionRes("Desc_GroupHeader")]
	public class GroupHeader : Section
	{
		#region Public Constructors
		/// <summary>
		/// Initializes new instance of the <see cref="GroupHeader" /> class.
		/// </summary>
		public GroupHeader() : base(SectionType.GroupHeader)
		{
			// Sets the backing field directly rather than going through Height, so the group
			// default height is stored without running the base Height setter.
			this.m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value that determines whether a page break is placed
		/// before or after the group header or footer section, or before and after a section.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_NewPage")]
		[Category("Data")]
		[DefaultValue(NewPage.None)]
		public NewPage NewPage
		{
			// Only the stored value changes here; page breaks are applied where the section is
			// laid out, not in this setter.
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether the group header section
		/// and the first row of the group data print together on the same page.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_GroupKeepTogether")]
		[DefaultValue(GroupKeepTogether.None)]
		public GroupKeepTogether GroupKeepTogether
		{
			// Stored as given; how the header is kept with the first detail row is decided by the
			// layout code that reads this value.
			get { return m_grpKeepTogether; }
			set { m_grpKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether to keep the group and the column header together on a multicolumn
		/// report.
		/// </summary>
		/// <remarks>
		/// <para>This property indicates whether a group header with KeepTogether.First, Whole, or
		/// AllHeader is repeated for each column on the page for multicolumn
		/// reports.</para>
		/// </remarks>
		[Category("Behavior")]
		[DefaultValue(false)]
		[DescriptionRes("Desc_GroupHeader_ColumnGroupKeepTogether")]
		public bool ColumnGroupKeepTogether
		{
			// Only matters on multicolumn reports, together with a GroupKeepTogether other than
			// None, per the remarks above.
			get { return m_columnGrpKeepTogether; }
			set { m_columnGrpKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether a column break is placed
		/// before or after the group header section
		/// of a multicolumn report.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_NewColumn")]
		[Category("Data")]
		[DefaultValue(NewColumn.None)]
		public NewColumn NewColumn
		{
			// Column breaks only take effect when the detail section has more than one column.
			get { return m_newColumn; }
			set { m_newColumn = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the group header is repeated at each page.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_RepeatStyle")]
		[DefaultValue(RepeatStyle.None)]
		public RepeatStyle RepeatStyle
		{
			// Setting a repeat style does not change IsRepeating; that flag is a separate field
			// with no setter here.
			get { return m_repeatStyle; }
			set { m_repeatStyle = value; }
		}
		/// <summary>
		/// Gets a value indicating whether group header is repeated or not.
		/// </summary>
		[Browsable(false)]
		public bool IsRepeating
		{
			// Read-only to callers; nothing in this class assigns the field, so its value comes
			// from the base section.
			get { return m_bIsRepeating; }
		}

		/// <summary>
		/// Gets or sets an expression for the group's data field.
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("Desc_GroupHeader_DataField")]
		[Category("Data")]
		[DefaultValue(null)]
		public string DataField
		{
			// Null is the default and is stored as is; no check is made that the expression names
			// an existing field.
			get { return m_dataField; }
			set { m_dataField = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether the detail section is drawn over the group.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_UnderlayNext")]
		[DefaultValue(false)]
		public bool UnderlayNext
		{
			// Stored only; whether the next section overlaps this header is decided when sections
			// are drawn.
			get { return m_bUnderlayNext; }
			set { m_bUnderlayNext = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether or not text within the group flows, ignoring columns,
		/// for a multiple column layout.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_ColumnLayout")]
		[DefaultValue(true)]
		public bool ColumnLayout
		{
			// Defaults to true, matching the DefaultValue attribute, so it is only serialized when
			// turned off.
			get { return m_bColumnLayout; }
			set { m_bColumnLayout = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether a section stays together on a page.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[DescriptionRes("Desc_GroupHeader_KeepTogether")]
		public bool KeepTogether
		{
			// A plain flag; unlike GroupKeepTogether it concerns this section alone, not the
			// following detail rows.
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
		[Category("Layout")]
		[DescriptionRes("Desc_Section_Height")]
		[ResDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			// Redeclared only to attach the group-specific designer default; reading and writing
			// go straight to the base Height.
			get { return base.Height; }
			set { base.Height = value; }
		}
		#endregion

	}
}
