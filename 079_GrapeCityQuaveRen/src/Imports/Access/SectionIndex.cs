/*
 * Wraps an ordinal that identifies a report section: ordinals 0 to 4 are fixed sections, and from
 * 5 upward each group level takes two consecutive ordinals. GroupLevel, IsGroupHeader and the Next
 * properties all derive from that ordinal by arithmetic, while equality and hashing compare the
 * ordinal alone.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Imports.Access
{
	[StructLayout(LayoutKind.Auto)]
	struct SectionIndex
	{
		public static readonly SectionIndex Detail = new SectionIndex(0);
		public static readonly SectionIndex ReportHeader = new SectionIndex(1);
		public static readonly SectionIndex ReportFooter = new SectionIndex(2);
		public static readonly SectionIndex PageHeader = new SectionIndex(3);
		public static readonly SectionIndex PageFooter = new SectionIndex(4);
		public static readonly SectionIndex GroupHeader1 = new SectionIndex(5);

		int _ordinalIndex;

		internal SectionIndex(int ordinalIndex)
		{
			_ordinalIndex = ordinalIndex;
		}

		internal int OrdinalIndex
		{
			get { return _ordinalIndex; }
		}

		public int GroupLevel
		{
			get 
			{
				if (_ordinalIndex > 4)
				{
					// Two ordinals share one level, so 5 and 6 give level 0 and 7 and 8 give level
					// 1; fixed sections give -1.
					return (_ordinalIndex - 5) / 2;
				}
				return -1;
			}
		}

		public static bool operator ==(SectionIndex section1, SectionIndex section2)
		{
			return section1.OrdinalIndex == section2.OrdinalIndex;
		}

		public static bool operator !=(SectionIndex section1, SectionIndex section2)
		{
			return section1.OrdinalIndex != section2.OrdinalIndex;
		}

		public override int GetHashCode()
		{
			return _ordinalIndex;
		}

		public override bool Equals(object obj)
		{
			// The type test runs first so the cast never throws for null or other types.
			return obj is SectionIndex && (SectionIndex)this == (SectionIndex)obj;
		}

		public bool Equals(SectionIndex other)
		{
			return this == other;
		}

		public bool IsGroupHeader
		{
			// Only even offsets from 5, such as 5, 7 and 9, count as group headers.
			get { return _ordinalIndex >= 5 && (((_ordinalIndex - 5) % 2) == 0); }
		}

		public SectionIndex NextGroupHeaderFooter
		{
			// Steps two ordinals, for example from 5 to 7, reaching the same kind of section one
			// group level deeper.
			get { return new SectionIndex(_ordinalIndex + 2); }
		}

		public SectionIndex NextSection
		{
			get { return new SectionIndex(_ordinalIndex + 1); }
		}
	}
}
