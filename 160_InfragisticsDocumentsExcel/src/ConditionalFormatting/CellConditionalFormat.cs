namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// Contains information about formatting applied to a cell by conditional formatting.
	/// </summary>
	public class CellConditionalFormat
	{
		#region Member Variables

		private WorksheetCellFormatData _format;
		private CellDataBarInfo _dataBarInfo;
		private CellIconInfo _iconInfo;
		private bool _hasConditionalFormatting;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Private constructor used only for the shared "no formatting" instance, whose format,
		/// data bar and icon are all null.
		/// </summary>
		private CellConditionalFormat()
		{
			_hasConditionalFormatting = false;
		}

		/// <summary>
		/// Any instance built from computed data reports HasConditionFormatting as true, even when
		/// all three arguments are null.
		/// </summary>
		internal CellConditionalFormat(WorksheetCellFormatData format, CellDataBarInfo dataBarInfo, CellIconInfo iconInfo)
		{
			_hasConditionalFormatting = true;
			_format = format;
			_dataBarInfo = dataBarInfo;
			_iconInfo = iconInfo;
		}

		#endregion Constructor

		#region Properties

        /// <summary>
        /// Gets the <see cref="IWorksheetCellFormat"/> containing the formatting for the conditionally formatted cell.
        /// </summary>
        public IWorksheetCellFormat CellFormat { get { return _format; } }

		internal WorksheetCellFormatData CellFormatInternal { get { return _format; } }

		/// <summary>
		/// Gets the <see cref="CellDataBarInfo"/> containing data bar information for the conditionally formatted cell.
		/// </summary>
		public CellDataBarInfo DataBarInfo { get { return _dataBarInfo; } }

		/// <summary>
		/// Gets the <see cref="CellIconInfo"/> containing icon information for the conditionally formatted cell.
		/// </summary>
		public CellIconInfo IconInfo { get { return _iconInfo; } }

		/// <summary>
		/// Gets whether the cell has conditional formatting applied.
		/// </summary>
		public bool HasConditionFormatting { get { return _hasConditionalFormatting; } }

		#endregion Properties

		#region Static Properties

		/// <summary>
		/// A CellConditionalFormat object that can be used to indicate that a cell has no conditional formatting.
		/// </summary>
		internal static CellConditionalFormat NoConditonalFormatting = new CellConditionalFormat();

		#endregion Static Properties
	}
}
