using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.General;
namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Represents a group header section.
	/// </summary>
	[DescriptionRes("Desc_GroupHeader")]
	public class GroupHeader : Section
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public GroupHeader() : base(SectionType.GroupHeader)
		{
			// Writes the field directly, so any checks in the base Height setter are skipped for
			// this starting value.
			m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}

		#region Properties
		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new page.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_NewPage")]
		[Category("Data"), DefaultValue(NewPage.None)]
		public NewPage NewPage {
			get{ return m_newPage; }
			set{ m_newPage = value;}
		}

		/// <summary>
		/// Gets or sets a value that specifies if this group should be kept together.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_GroupKeepTogether")]
		[Category("Behavior"), DefaultValue(GroupKeepTogether.None)]
		public GroupKeepTogether GroupKeepTogether {
			// Holds the whole group together, unlike KeepTogether, which covers only this section.
			get{ return m_grpKeepTogether;}
			set{ m_grpKeepTogether = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this column group should remain together.
		/// By default, <code>ColumnGroupKeepTogether</code> is set to false.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_ColumnGroupKeepTogether")]
		[Category("Behavior"), DefaultValue(false)]
		public bool ColumnGroupKeepTogether {
			// Column counterpart of GroupKeepTogether, for reports with more than one column.
			get{ return m_columnGrpKeepTogether;}
			set{ m_columnGrpKeepTogether = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new column.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_NewColumn")]
		[Category("Data"), DefaultValue(NewColumn.None)]
		public NewColumn NewColumn {
			get{ return m_newColumn; }
			set{ m_newColumn = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section or any controls within it should
		/// repeat when a group break spans multiple pages. The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_RepeatStyle")]
		[Category("Behavior"), DefaultValue(RepeatStyle.None)]
		public RepeatStyle RepeatStyle {
			get{ return m_repeatStyle; }
			set{ m_repeatStyle = value; }
		}

		/// <summary>
		/// Read-only state hidden from the property grid; nothing shown here sets it.
		/// </summary>
		[Browsable(false)]
		public bool IsRepeating
		{
			// This class never writes the flag, so it stays at whatever value the base section
			// keeps.
			get {return m_bIsRepeating; }
		}

		/// <summary>
		/// Gets or sets the name of a database field. Valid only when the 'Style' property is set to 'DataField'.
		/// The default value is an empty string.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_DataField")]
		[Category("Data"), DefaultValue(null)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public string DataField
		{
			// Null is the declared default, so callers must treat both null and empty as no field
			// chosen.
			get { return m_dataField; }
			set { m_dataField = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines if this section will print below the controls
		/// of the next section. The default value is 'false'.
		/// <para>NOTE: When using multiple columns, enable 'UnderlayNext' if you would like to
		/// place a group header on a column other than the first.</para>
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_UnderlayNext")]
		[Category("Behavior"), DefaultValue(false)]
		public bool UnderlayNext {
			// Needed to place a group header in a column other than the first when multiple
			// columns are used.
			get{ return m_bUnderlayNext;}
			set{ m_bUnderlayNext = value;}
		}

		/// <summary>
		/// Gets or sets a value that indicates if a new columns count will change to the group header column count.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_ColumnLayout")]
		[Category("Behavior"), DefaultValue(true)]
		public bool ColumnLayout
		{
			// Defaults to true, unlike the other flags here, so a missing value in a saved layout
			// means the column layout applies.
			get{ return m_bColumnLayout;}
			set{ m_bColumnLayout = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section must remain together.
		/// The default value is 'false'.
		/// </summary>
		[DescriptionRes("Desc_GroupHeader_KeepTogether")]
		[Category("Behavior"), DefaultValue(false)]
		public bool KeepTogether {
			get{ return m_bKeepTogether;}
			set{ m_bKeepTogether = value;}
		}

		/// <summary>
		/// Gets or sets the height of this section. Unit: Inches.
		/// <para>NOTE: Group header section has minimum height of '0.25' when multiple columns are used.</para>
		/// </summary>
        [Category("Layout"), ResDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float)), DescriptionRes("Desc_Section_Height")]
        public new float Height
        {
            // Redeclared only to pair Height with the group header/footer default resource; the
            // value lives in the base section.
            get { return base.Height; }
            set { base.Height = value; }
        }

		#endregion
	} //end class GroupHeader
} //end namespace GrapeCity.QuaveRen.SectionReportModel
