/*
 * Pairs an ordered list of CombinedStyle entries with one optional ExtendedStyle, and compares
 * both by value rather than by reference.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class StyleGroup2
	{
		private IReadOnlyList<CombinedStyle> _entries;
		public IReadOnlyList<CombinedStyle> Entries
		{
			get { return _entries; }
			set { _entries = value; }
		}

		private ExtendedStyle _extended;
		public ExtendedStyle Extended
		{
			get { return _extended; }
			set { _extended = value; }
		}

		public override bool Equals(object obj)
		{
			return obj is StyleGroup2 other &&
				   SequenceComparison.SequenceEqual<CombinedStyle>(Entries, other.Entries) &&
				   EqualityComparer<ExtendedStyle>.Default.Equals(Extended, other.Extended);
		}

		public override int GetHashCode()
		{
			int hashCode = -241785374;
			// Order-sensitive fold over the entries: swapping two entries changes the result. A
			// null list and an empty list both fold to 0, so they hash the same.
			int entriesHash = 0;
			if (Entries != null)
			{
				foreach (CombinedStyle entry in Entries)
				{
					entriesHash = entriesHash * -1521134295 + EqualityComparer<CombinedStyle>.Default.GetHashCode(entry);
				}
			}
			hashCode = hashCode * -1521134295 + entriesHash;
			hashCode = hashCode * -1521134295 + EqualityComparer<ExtendedStyle>.Default.GetHashCode(Extended);
			return hashCode;
		}
	}
}
