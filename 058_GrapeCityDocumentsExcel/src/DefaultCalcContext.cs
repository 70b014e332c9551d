/*
 * Fallback context for argument lists built without one: a lazily created stub sheet, reused on
 * every read, and the General number format.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DefaultCalcContext : CalcContext
	{
		public CalcContext2 Sheet
		{
			get
			{
				bool flag = this.sheet == null;
				if (flag)
				{
					this.sheet = new StubSheetContext();
				}
				return this.sheet;
			}
		}

		public FormulaContext3 NumberFormat
		{
			get
			{
				return FormulaContext3.General;
			}
		}

		private StubSheetContext sheet;
	}
}
