/*
 * Lets hash sets group fills the way sorting does: equality defers to Sort.CompareFill in the
 * context of the worksheet given at construction.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
	partial struct AutoFilterColumn
	{
		private sealed class FillEqualityComparer : IEqualityComparer<Fill>
		{
			private readonly Worksheet _worksheet;
			internal FillEqualityComparer(Worksheet worksheet)
			{
				this._worksheet = worksheet;
			}

			public bool Equals(Fill a, Fill b)
			{
				return Sort.CompareFill(ref a, ref b, this._worksheet);
			}

			public int GetHashCode(Fill a)
			{
				PatternType patternType = a._patternType;
				if (patternType != PatternType.Solid)
				{
					// The unsigned subtraction tests for pattern types 4000 and 4001 in one
					// comparison. Those types hash by pattern type alone, so fills of a matching
					// type share a bucket and Equals decides.
					if ((uint)((short)patternType - 4000) > 1u)
					{
						return a.GetHashCode();
					}
					return (int)((short)a._patternType);
				}
				else
				{
					return a._patternColor.GetHashCode() ^ a._patternColor.GetHashCode() ^ (int)((short)a._patternType);
				}
			}
		}
	}

}
