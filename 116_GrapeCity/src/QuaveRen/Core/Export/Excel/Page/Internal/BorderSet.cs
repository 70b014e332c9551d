/*
 * Holds an immutable set of cell borders keyed by border position, with a stored index and a hash
 * computed once in the constructor. Equality and hashing both ignore the index, so two sets built
 * from the same borders at different indexes compare equal.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.Tools;
using Bordes = System.Collections.Generic.Dictionary<GrapeCity.QuaveRen.Export.Excel.DDR.Common.BorderIndex, GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal.CellBorder>;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal sealed class BorderSet : ICellBorders
	{
		private readonly int _hashCode;
		private readonly int _index;
		private readonly Bordes _borders = new Bordes();

		public BorderSet() { }

		public BorderSet(IReadOnlyDictionary<GrapeCity.QuaveRen.Export.Excel.DDR.Common.BorderIndex, CellBorder> borders, int index)
		{
			_borders.AddRange(borders);
			_index = index;
			_hashCode = CalculateHashCode();
		}

		public Bordes Borders => _borders;

		/// <summary>
		/// A position with no entry reads as a new default CellBorder instead of failing, and
		/// EqualsImpl compares through this indexer.
		/// </summary>
		public IBorderStyle this[GrapeCity.QuaveRen.Export.Excel.DDR.Common.BorderIndex index] => _borders.TryGetValue(index, out var border) ? border : new CellBorder();

		public int Index => _index;

		public override bool Equals(object obj) => obj is BorderSet other && EqualsImpl(other);

		private bool EqualsImpl(BorderSet other)
		{
			if (_borders.Count != other._borders.Count)
			{
				return false;
			}
			foreach (var index in _borders.Keys)
			{
				if (!this[index].Equals(other[index]))
				{
					return false;
				}
			}
			return true;
		}

		private int CalculateHashCode()
		{
			if (_borders.Count == 0)
			{
				return 0;
			}
			int result = 0;
			// Splits the 32 hash bits evenly among the borders. With 4 borders, each gets 8 bits
			// and mask 0xFF, and their hashes land at shifts 0, 8, 16 and 24.
			var bitsPerBorder = 32 / _borders.Count;
			var mask = (1 << bitsPerBorder) - 1;
			var position = 0;
			foreach (var index in _borders.Keys)
			{
				var hash = (this[index].GetHashCode() & mask) << (bitsPerBorder * position++);
				result ^= hash;
			}
			return result;
		}

		public override int GetHashCode() => _hashCode;
	}
}
