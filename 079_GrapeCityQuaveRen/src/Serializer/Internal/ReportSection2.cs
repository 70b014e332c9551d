/*
 * Identifies a report section by an ordinal index: 0 to 4 are the fixed sections, and from 5 on
 * group headers and footers alternate, each pair sharing one group level. Equality and hashing use
 * that index alone, and the navigation properties step through it by arithmetic.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.Serializer.Internal
{
	[StructLayout(LayoutKind.Auto)]
	internal struct ReportSection2
	{
		internal ReportSection2(int ordinalIndex)
		{
			this._ordinalIndex = ordinalIndex;
		}

		internal int OrdinalIndex
		{
			get
			{
				return this._ordinalIndex;
			}
		}

		public static bool operator ==(ReportSection2 section1, ReportSection2 section2)
		{
			return section1.OrdinalIndex == section2.OrdinalIndex;
		}

		public static bool operator !=(ReportSection2 section1, ReportSection2 section2)
		{
			return section1.OrdinalIndex != section2.OrdinalIndex;
		}

		public override int GetHashCode()
		{
			return this._ordinalIndex;
		}

		public override bool Equals(object obj)
		{
			return obj is ReportSection2 && this == (ReportSection2)obj;
		}

		public bool Equals(ReportSection2 other)
		{
			return this == other;
		}

		public bool IsGroupHeader
		{
			get
			{
				// Only odd indexes above 4 pass, because the C# remainder keeps the sign: index 3
				// gives -1 % 2 = -1, index 5 gives 1 (header), and 6 gives 0 (footer).
				return (this._ordinalIndex - 4) % 2 == 1;
			}
		}

		public ReportSection2 NextGroupHeaderFooter
		{
			get
			{
				// Skips the paired section, so header 5 leads to header 7 and footer 6 to footer
				// 8.
				return new ReportSection2(this._ordinalIndex + 2);
			}
		}

		public ReportSection2 NextSection
		{
			get
			{
				return new ReportSection2(this._ordinalIndex + 1);
			}
		}

		public int GroupLevel
		{
			get
			{
				if (this._ordinalIndex > 4)
				{
					// A header and its footer share one level: 5 and 6 give 0, while 7 and 8 give
					// 1.
					return (this._ordinalIndex - 5) / 2;
				}
				return -1;
			}
		}

		public static readonly ReportSection2 Detail = new ReportSection2(0);

		public static readonly ReportSection2 ReportHeader = new ReportSection2(1);

		public static readonly ReportSection2 ReportFooter = new ReportSection2(2);

		public static readonly ReportSection2 PageHeader = new ReportSection2(3);

		public static readonly ReportSection2 PageFooter = new ReportSection2(4);

		public static readonly ReportSection2 GroupHeader1 = new ReportSection2(5);

		private int _ordinalIndex;
	}
}
