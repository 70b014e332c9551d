namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Sheet stub with no backing data. Its culture is the fixed InvariantFormats.f.
	/// </summary>
	internal class StubSheetContext : CalcContextBase
	{
		public StubSheetContext() : base(null)
		{
		}

		public override InvariantFormats Culture
		{
			get
			{
				return InvariantFormats.f;
			}
		}

		// With no backing sheet there is nothing to read or fill: no rows, and writes are dropped.
		public override IWorksheet3 Sheet => null;

		public override void SetValue(IWorksheet3 sheet, CellRange4 range, IntervalList intervals)
		{
		}

		public override void FillRange(IWorksheet3 sheet, IntervalList intervals)
		{
		}

		public override void FillRange(IWorksheet3 sheet, int row, int column)
		{
		}

		public override bool HasRow(int row) => false;

		public override void SetCellValue(IntervalList intervals, int index, CalcValue value)
		{
		}

		public override CalcContextBase Copy() => new StubSheetContext();
	}
}
