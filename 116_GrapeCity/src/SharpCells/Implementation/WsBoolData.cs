/*
 * Worksheet-level boolean options held as plain read-write properties with no checks.
 */
namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// All boolean options of a worksheet.
	/// </summary>
	internal class WsBoolData
	{
		private bool showAutoBreaks;
		private bool isDialog;
		private bool applyAutoStyles;
		/// <summary>
		/// Row summaries below, column summaries to the right and guts shown start true; the other
		/// six flags start false.
		/// </summary>
		private bool rowSummaryBelow = true;
		private bool colSummaryRight = true;
		private bool fitToPage;
		/// <summary>
		/// Stored separately from Window2Data.DisplayGuts; changing one leaves the other as it was.
		/// </summary>
		private bool displayGuts = true;
		private bool altExprEval;
		private bool altFormEntry;

		/// <summary>
		/// The empty constructor relies on the field initializers above.
		/// </summary>
		public WsBoolData()
		{}

		public bool ShowAutoBreaks
		{
			get{return showAutoBreaks;}
			set { showAutoBreaks = value; }
		}

		public bool IsDialog
		{
			get{return isDialog;}
			set { isDialog = value; }
		}

		public bool ApplyAutoStyles
		{
			get{return applyAutoStyles;}
			set { applyAutoStyles = value; }
		}

		public bool RowSummaryBelow
		{
			get{return rowSummaryBelow;}
			set { rowSummaryBelow = value; }
		}

		public bool ColSummaryRight
		{
			get{return colSummaryRight;}
			set { colSummaryRight = value; }
		}

		public bool FitToPage
		{
			get{return fitToPage;}
			set { fitToPage = value; }
		}

		public bool DisplayGuts
		{
			get{return displayGuts;}
			set { displayGuts = value; }
		}

		public bool AltExprEval
		{
			get{return altExprEval;}
			set { altExprEval = value; }
		}

		public bool AltFormEntry
		{
			get{return altFormEntry;}
			set { altFormEntry = value; }
		}
	}
}
