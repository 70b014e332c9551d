using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Internal;
using System;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An instance of the Detail class represents an actual detail section. The detail section is printed 
	/// for every row in your report's data source and is found in the center of the Grid area in the Layout tab.
	/// </summary>
	[DescriptionResource("Desc_Detail")]
	public class Detail : Section
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public Detail() 
			: base(Section.SectionType.Detail)
		{
		}

		/// <summary>
		/// Property to set/get KeepTogether setting for Detail
		/// </summary>
		[DefaultValue(false)]
		[DescriptionResource("Desc_Detail_KeepTogether")]
		[Category("Behavior")]
		public bool KeepTogether
		{
			get 
			{
				return m_bKeepTogether;
			}
			set
			{
				m_bKeepTogether = value;
			}
		}

		/// <summary>
		/// Property to set/get RepeatToFill setting for Detail
		/// </summary>
		[DefaultValue(false)]
		[DescriptionResource("Desc_Detail_RepeatToFill")]
		[Category("Behavior")]
		public bool RepeatToFill
		{
			get { return _repeatToFill; }
			set { _repeatToFill = value; }
		}

		/// <summary>
		/// Property to set/get NewPage setting for Detail
		/// </summary>
		[DefaultValue(NewPage.None)]
		[DescriptionResource("Desc_Detail_NewPage")]
		[Category("Data")]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}

		/// <summary>
		/// Property to set/get NewColumn setting for Detail
		/// </summary>
		[DefaultValue(NewColumn.None)]
		[DescriptionResource("Desc_Detail_NewColumn")]
		[Category("Data")]
		public NewColumn NewColumn
		{
			get { return m_newColumn; }
			set { m_newColumn = value; }
		}

        /// <summary>
        /// Property to set/get ColumnCount setting for Detail
        /// </summary>
        [DefaultValue(1)]
        [DescriptionResource("Desc_Detail_ColumnCount")]
        [Category("Data")]
        public int ColumnCount
        {
            get { return m_columnCount; }
            set 
            {
                // ColumnCount must be at least 1. Zero or negative values throw, and the previous
                // count is kept.
                if (value < 1)
                    throw new ArgumentOutOfRangeException(Resources.SectionException4);
                m_columnCount = value; 
            }
        }

        /// <summary>
        /// Property to set/get ColumnDirection setting for Detail
        /// </summary>
        [DefaultValue(ColumnDirection.DownAcross)]
        [DescriptionResource("Desc_Detail_ColumnDirection")]
        [Category("Behavior")]
        public ColumnDirection ColumnDirection
        {
            get { return m_colDirection; }
            set { m_colDirection = value; }
        }

        /// <summary>
        /// Property to set/get ColumnSpacing setting for Detail
        /// </summary>
        [DefaultValue(0f)]
        [DescriptionResource("Desc_Detail_ColumnSpacing")]
        [Category("Data")]
        public float ColumnSpacing
        {
            get { return m_columnSpacing; }
            set 
            {
                // A negative spacing is clamped to 0 instead of rejected. For example, setting
                // -0.5 stores 0, while 0.25 is stored as given.
                if (value < 0)
                    m_columnSpacing = 0;
                else
                    m_columnSpacing = value;
            }
        }
	}
}
