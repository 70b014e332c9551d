/*
 * Clone copies all fields but gives the copy its own clone of tokens, when present, instead of
 * sharing it.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FormulaCell2
	{
		public FormulaCell2 Clone()
		{
			FormulaCell2 result = (FormulaCell2)base.MemberwiseClone();
			bool flag = this.tokens != null;
			if (flag)
			{
				result.tokens = this.tokens.Clone();
			}
			return result;
		}

		public string name;

		public string text;

		public IntervalList tokens;
	}
}
