/*
 * Holds one font table's tag, offset, length, size and flags, and sorts records by the tag's
 * numeric value.
 */
using System;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Dithering
{
	internal class TableRecord : IComparable<TableRecord>
	{
		public int CompareTo(TableRecord A_0)
		{
			return (int)this.Tag - (int)A_0.Tag;
		}

		internal TableTag Tag;

		internal uint Size;

		internal int Offset;

		internal int Length;

		internal int Flags;
	}
}
