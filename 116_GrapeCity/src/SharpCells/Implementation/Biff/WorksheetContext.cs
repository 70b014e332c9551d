namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Sheet context whose sheet is a worksheet; it shares the sheet of an outer sheet context.
	/// </summary>
	internal class WorksheetContext : SheetContext
	{
		public WorksheetContext(Context context) : base(context)
		{
		}

		public WorksheetData Worksheet
		{
			get { return (WorksheetData)Sheet; }
			set { Sheet = value; }
		}
	}
}
