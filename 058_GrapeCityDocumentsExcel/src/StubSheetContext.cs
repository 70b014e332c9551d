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
	}
}
