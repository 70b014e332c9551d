using System;
using GrapeCity.QuaveRen.Document;
using System.ComponentModel;
using GrapeCity.QuaveRen.General;
using SectionCollection = GrapeCity.QuaveRen.SectionReportModel.SectionCollection;
using GrapeCity.QuaveRen.Patterns.PropertyMetadata;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The section of a section report printed once for each record.
	/// </summary>
	/// <include file='Doc/Detail.xml' path='doc/seealso/reportwizardseealso/*'/>
	[DescriptionRes("Desc_Detail")]
	public class Detail : Section
	{
		#region Public Constructors
		/// <summary>
		/// Initializes new instance of the <see cref="Detail" /> class.
		/// </summary>
		public Detail() : base(SectionType.Detail)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether the printing of the detail section is paused before
		/// the detail section prints to keep the detail section together on a page.
		/// </summary>
		[DefaultValue(false)]
		[Category("Behavior")]
		[DescriptionRes("Desc_Detail_KeepTogether")]
		public bool KeepTogether
		{
			// Stored only; holding the detail back to keep it on one page is decided at layout
			// time.
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether to repeat the detail to fill out the columns.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[DescriptionRes("Desc_Detail_RepeatToFill")]
		public bool RepeatToFill
		{
			// Stored only; filling the remaining columns with repeated details happens when the
			// report is laid out.
			get { return _repeatToFill; }
			set { _repeatToFill = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether a page break is placed
		/// before or after the detail section.
		/// </summary>
		[DescriptionRes("Desc_Detail_NewPage")]
		[DefaultValue(NewPage.None)]
		[Category("Data")]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines whether a column break is placed
		/// before or after the detail section.
		/// </summary>
		[Category("Data")]
		[DefaultValue(NewColumn.None)]
		[DescriptionRes("Desc_Detail_NewColumn")]
		public NewColumn NewColumn
		{
			// Column breaks only matter when ColumnCount is greater than 1.
			get { return m_newColumn; }
			set{ m_newColumn = value;}
		}
		/// <summary>
		/// Gets or sets a value that determines whether how many columns
		/// of data the report prints.
		/// </summary>
		[DefaultValue(1)]
		[Category("Data")]
		[DescriptionRes("Desc_Detail_ColumnCount")]
		public int ColumnCount
		{
			get { return m_columnCount; }
			set
			{
				// At least one column is required; 0 or a negative count throws, and the old value
				// is kept.
				if (value < 1)
					throw new ArgumentOutOfRangeException(Resources.SectionException4);
				else
				{
					m_columnCount = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value that determines whether the printing
		/// of the detail section flows horizontally or vertically.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_Detail_ColumnDirection")]
		[DefaultValue(ColumnDirection.DownAcross)]
		public ColumnDirection ColumnDirection
		{
			get { return m_colDirection; }
			set { m_colDirection = value; }
		}
		/// <summary>
		/// Gets or sets a value that determines the space between
		/// columns of data in the detail section.
		/// </summary>
		[Category("Data")]
		[DescriptionRes("Desc_Detail_ColumnSpacing")]
		[DefaultValue(0f)]
		public float ColumnSpacing
		{
			get { return m_columnSpacing; }
			set 
			{ 
				// Negative spacing is clamped to 0 rather than rejected, so setting -0.25 stores
				// 0.
				if (value < 0)
					m_columnSpacing = 0;
				else
				{
					m_columnSpacing = value;
				}
			}
		}

		#endregion


	}
}
