/*
 * Enumerable, counted page breaks; Add inserts one before the given range.
 */
using System.Collections;

namespace GrapeCity.Documents.Excel
{
	public interface IHPageBreaks : IEnumerable
	{
		int Count { get; }

		IHPageBreak this[int Index] { get; }

		IHPageBreak Add(IRange Before);
  }
}
