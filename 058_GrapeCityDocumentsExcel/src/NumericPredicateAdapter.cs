/*
 * Adapts a number predicate to a row filter: values that convert to a number are tested by the
 * predicate, others are rejected, and row, column and option are ignored.
 */
namespace GrapeCity.Documents.Excel
{
	internal class NumericPredicateAdapter : IRowFilter
	{
		internal NumericPredicateAdapter(NumberPredicate predicate)
		{
			this.predicate = predicate;
		}

		public bool Accept(CalcContext3 context, int row, int column, object value, bool option)
		{
			double number;
			return ValueConversion.TryConvertToNumber(value, out number, InvariantFormats.e) && this.predicate(number);
		}

		private readonly NumberPredicate predicate;
	}
}
