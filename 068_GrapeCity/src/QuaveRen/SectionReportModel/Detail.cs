using System;
using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Represents the detail section of a report.
	/// </summary>
	[DescriptionRes("Desc_Detail")]
	public class Detail : Section
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public Detail() : base(SectionType.Detail) {}

		#region Properties
		/// <summary>
		/// Gets or sets a value that determines if this section must remain together.
		/// If Section.CanGrow = false, setting KeepTogether = true causes KeepTogether to be ignored.
		/// The default value is 'false'.
		/// </summary>
		[DescriptionRes("Desc_Detail_KeepTogether")]
		[Category("Behavior"), DefaultValue(false)]
		public bool KeepTogether {
			// Per the summary, this is ignored when CanGrow is false.
			get{ return m_bKeepTogether;}
			set{ m_bKeepTogether = value;}
		}

		/// <summary>
		/// Gets or sets a value that determines if the section is empty. If true then Section.Height = 0.
		/// If Section.CanGrow = false, setting RepeatToFill = true causes RepeatToFill to be ignored.
		/// </summary>
		[DescriptionRes("Desc_Detail_RepeatToFill")]
		[Category("Behavior"), DefaultValue(false)]
		public bool RepeatToFill {
			// Per the summary, this is ignored when CanGrow is false.
			get{ return _repeatToFill;}
			set{ _repeatToFill = value;}
		}
        
		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new page.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_Detail_NewPage")]
		[Category("Data"), DefaultValue(NewPage.None)]
		public NewPage NewPage {
			get{ return m_newPage; }
			set{ m_newPage = value;}
		}
        
		/// <summary>
		/// Gets or sets a value that determines if this section is the beginning of a new column.
		/// The default value is 'None'.
		/// </summary>
		[DescriptionRes("Desc_Detail_NewColumn")]
		[Category("Data"), DefaultValue(NewColumn.None)]
		public NewColumn NewColumn {
			get{ return m_newColumn; }
			set{ m_newColumn = value;}
		}

		/// <summary>
		/// Gets or sets the number of columns to print: minimum is 1.
		/// </summary>
		[DescriptionRes("Desc_Detail_ColumnCount")]
		[Category("Data"), DefaultValue(1)]
		public int ColumnCount{
			get{ return m_columnCount;}
			set{ 
				// Zero or negative is rejected with an exception, so the column count is always at
				// least 1.
				if (value < 1)
				{
					throw new System.ArgumentOutOfRangeException(Resources.SectionException4);
				}
				// Setting the same value is a no-op.
				if (value != m_columnCount)
					m_columnCount = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies the direction to print columns.
		/// </summary>
		[DescriptionRes("Desc_Detail_ColumnDirection")]
		[Category("Behavior"), DefaultValue(ColumnDirection.DownAcross)]
		public ColumnDirection ColumnDirection{
			get {return m_colDirection;}
			set{ m_colDirection = value;}
		}

		/// <summary>
		/// Gets or sets a value that specifies the spacing between detail report columns.
		/// </summary>
		[DescriptionRes("Desc_Detail_ColumnSpacing")]
		[Category("Data"), DefaultValue(0.0F)]
		public float ColumnSpacing {
			get{ return m_columnSpacing;}
			set {
				// Negative values are clamped, not rejected; for example, -0.5 is stored as 0.
				if (value != m_columnSpacing)
				{
					if (value < 0)
						m_columnSpacing = 0;
					else
						m_columnSpacing = value;
				}
			}
		}

		#endregion
	} //end class Detail
} //end namespace GrapeCity.QuaveRen.SectionReportModel
