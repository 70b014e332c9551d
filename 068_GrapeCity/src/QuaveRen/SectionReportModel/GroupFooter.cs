using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.General;
namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Represents a group footer section.
	/// </summary>
	public class GroupFooter : Section
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public GroupFooter() : base(SectionType.GroupFooter)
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
		[DescriptionRes("Desc_GroupFooter_NewPage")]
		[Category("Behavior"), DefaultValue(NewPage.None)]
		public NewPage NewPage {
			// Listed under Behavior here, while the other sections list NewPage under Data.
			get{ return m_newPage; }
			set{ m_newPage = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new column.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_NewColumn")]
		[Category("Behavior"), DefaultValue(NewColumn.None)]
		public NewColumn NewColumn {
			get{ return m_newColumn; }
			set{ m_newColumn = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if the group footer section must print on the bottom
		/// of the last page of a group. The default value is 'false'
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_PrintAtBottom")]
		[Category("Behavior"), DefaultValue(false)]
		public bool PrintAtBottom {
			// Prints on the last page of the group, not of the report.
			get{ return m_bPrintAtBottom;}
			set{ m_bPrintAtBottom = value;}
		}

		/// <summary>
		/// Gets or sets a value that indicates if a new columns count will change to the group header column count.
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_ColumnLayout")]
		[Category("Behavior"), DefaultValue(true)]
		public bool ColumnLayout
		{
			get{ return m_bColumnLayout;}
			set{ m_bColumnLayout = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if this section must remain together.
		/// If Section.CanGrow = false, setting KeepTogether = true causes KeepTogether to be ignored.
		/// The default value is 'false'.
		/// </summary>
		[DescriptionRes("Desc_GroupFooter_KeepTogether")]
		[Category("Behavior"), DefaultValue(false)]
		public bool KeepTogether {
			// Per the summary, this is ignored when CanGrow is false.
			get{ return m_bKeepTogether;}
			set{ m_bKeepTogether = value;}
		}

		/// <summary>
		/// Gets or sets the height of this section. Unit: Inches.
		/// <para>NOTE: Group footer section has minimum height of '0.25' when multiple columns are used.</para>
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
	} //end class GroupFooter
} //end namespace GrapeCity.QuaveRen.SectionReportModel
