using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An instance of the GroupHeader class represents a group header section. Group headers
	/// appear above the detail section each time the field in the DataField property changes.
	/// </summary>
	[DescriptionResource("Desc_GroupHeader")]
	public class GroupHeader : Section
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public GroupHeader() : base(Section.SectionType.GroupHeader)
		{
			// Unlike the report and page bands, the constructor writes the field directly, so any
			// logic in the base Height setter is skipped for the initial value.
			m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}

        /// <summary>
        /// Property to set/get NewPage setting for GroupHeader
        /// </summary>
        [DescriptionResource("Desc_GroupHeader_NewPage")]
        [DefaultValue( NewPage.None)]
        [Category("Data")]
        public NewPage NewPage
        {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

		/// <summary>
		/// Property to set/get GroumpKeepTogether mode
		/// </summary>
		[DescriptionResource("Desc_GroupHeader_GroupKeepTogether")]
		[DefaultValue(typeof(GroupKeepTogether), "None")]
		[Category("Behavior")]
		public GroupKeepTogether GroupKeepTogether
		{
			get 
			{
				return m_grpKeepTogether;
			}
			set
			{
				m_grpKeepTogether = value;
			}
		}

		/// <summary>
		/// Property to set/get the column group keep together setting for this section
		/// </summary>
		[DescriptionResource("Desc_GroupHeader_ColumnGroupKeepTogether")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool ColumnGroupKeepTogether
		{
			get 
			{
				return m_columnGrpKeepTogether;
			}
			set
			{
				m_columnGrpKeepTogether = value;
			}
		}

		/// <summary>
		/// Property to set/get a value that determines if a column should break before 
		/// or after the section.
		/// </summary>
		[DescriptionResource("Desc_GroupHeader_NewColumn")]
		[DefaultValue( NewColumn.None)]
		[Category("Data")]
		public NewColumn NewColumn
		{
			get 
			{
				return m_newColumn;
			}
			set
			{
				m_newColumn = value;
			}
		}

		/// <summary>
		/// Property to set/get repeat setting for GroupHeader
		/// </summary>
		[DefaultValue(RepeatStyle.None)]
		[DescriptionResource("Desc_GroupHeader_RepeatStyle")]
		[Category("Behavior")]
		public RepeatStyle RepeatStyle
		{
			get { return m_repeatStyle; }
			set { m_repeatStyle = value; }
		}
		
		/// <summary>
		/// Indicates whether or not this GroupHeader is repeated on new page.
		/// </summary>
		[Browsable(false)]
		public bool IsRepeating
		{
			get{ return m_bIsRepeating; }
		}

        /// <summary>
        /// Property to set/get DataField
        /// </summary>
        [TypeConverter(typeof(DataFieldConverter))]
        [DescriptionResource("Desc_GroupHeader_DataField")]
        [Category("Data")]
        [DefaultValue(null)]
        public string DataField
        {
            get { return m_dataField; }
            set { m_dataField = value; }
        }

		/// <summary>
		/// Property to set/get UnderlayNext mode
		/// </summary>
		[DefaultValue(false)]
		[DescriptionResource("Desc_GroupHeader_UnderlayNext")]
		[Category("Behavior")]
		public bool UnderlayNext
		{
			get  
			{
				return m_bUnderlayNext;
			}
			set
			{
				m_bUnderlayNext = value;
			}
		}

		/// <summary>
		/// Gets/sets whether to use the HTML layout to render the content across columns, or if the layout uses fixed positions.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionResource("Desc_GroupHeader_ColumnLayout")]
		[Category("Behavior")]
		public bool ColumnLayout
		{
			get 
			{
				return m_bColumnLayout;
			}
			set
			{
				m_bColumnLayout = value;
			}
		}

        /// <summary>
        /// Gets / sets a value that determines whether the section should stay together on one page.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionResource("Desc_GroupHeader_KeepTogether")]
        [Category("Behavior")]
        public bool KeepTogether
        {
            get { return m_bKeepTogether; }
            set { m_bKeepTogether = value; }
        }
		/// <summary>
		/// Height of GroupHeader
		/// </summary>
		[DescriptionResource("Desc_Section_Height")]
		[Category("Layout")]
		[ResourceDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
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
	/// An instance of the GroupFooter class represents a group footer section. Group footers
	/// appear below the detail section each time the field in the DataField property changes.
	/// </summary>
	public class GroupFooter : Section
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public GroupFooter() : base(Section.SectionType.GroupFooter)
		{
			// The field is assigned directly here, as in GroupHeader, so the base Height setter
			// never sees the initial value.
			m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}

		/// <summary>
		/// Property to set/get NewPage setting for GroupFooter
		/// </summary>
		[DefaultValue(NewPage.None)]
		[DescriptionResource("Desc_GroupFooter_NewPage")]
		[Category("Behavior")]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}

		/// <summary>
		/// A value that determines if a column should break before or after the section.
		/// </summary>
		[DescriptionResource("Desc_GroupFooter_NewColumn")]
		[DefaultValue( NewColumn.None)]
		[Category("Behavior")]
		public NewColumn NewColumn
		{
			get 
			{
				return m_newColumn;
			}
			set
			{
				m_newColumn = value;
			}
		}

		/// <summary>
		/// Property to set/get PrintAtBottom mode
		/// </summary>
		[DefaultValue(false)]
		[DescriptionResource("Desc_GroupFooter_PrintAtBottom")]
		[Category("Behavior")]
		public bool PrintAtBottom
		{
			get { return m_bPrintAtBottom; }
			set { m_bPrintAtBottom = value; }
		}

		/// <summary>
		/// Gets/sets whether to use the HTML layout to render the content across columns, or if the layout uses fixed positions.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionResource("Desc_GroupFooter_ColumnLayout")]
		[Category("Behavior")]
		public bool ColumnLayout
		{
			get 
			{
				return m_bColumnLayout;
			}
			set
			{
				m_bColumnLayout = value;
			}
		}

		/// <summary>
		/// Gets / sets a value that determines whether the section should stay together on one page.
		/// </summary>
		[DefaultValue(false)]
		[DescriptionResource("Desc_GroupFooter_KeepTogether")]
		[Category("Behavior")]
		public bool KeepTogether
		{
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}
		/// <summary>
		/// Height of GroupFooter
		/// </summary>
		[DescriptionResource("Desc_Section_Height")]
		[Category("Layout")]
		[ResourceDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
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
