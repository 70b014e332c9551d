/*
 * Compares two positions by the PivotValues stored at them. The static CompareValue is also called
 * by PivotFieldItemComparer for totals.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal class PivotFieldItemValueComparer : IComparer<int>
	{
		private PivotValue[] _keyValues;
		private bool _isAsc;

		public PivotFieldItemValueComparer(PivotValue[] keyValues, bool isAsc)
		{
			_keyValues = keyValues;
			_isAsc = isAsc;
		}

		public int Compare(int x, int y) => CompareValue(_isAsc, _keyValues, x, y);

		internal static int CompareValue(bool isAsc, PivotValue[] values, int x, int y)
		{
			int cmp;

			var itemX = values[x];
			var itemY = values[y];
			var typeX = itemX.Type;
			var typeY = itemY.Type;

			switch (typeX)
			{
				// An error sorts after an Empty or Number value in both directions, because those
				// early returns skip the final negation.
				case PivotValueType.Error:
					if (typeY == PivotValueType.Error)
					{
						// Two errors compare by reversed enum value before the direction is
						// applied.
						cmp = -((int)itemX.Error - (int)itemY.Error);
					}
					else
					{
						return 1;
					}
					break;
				case PivotValueType.Empty:
					switch (typeY)
					{
						case PivotValueType.Error:
							return -1;
						case PivotValueType.Empty:
							cmp = 0;
							break;
						case PivotValueType.Number:
							// An empty value counts as zero against a number: Empty versus 5 gives
							// -1, Empty versus -3 gives 1, and Empty versus 0 ties.
							cmp = 0.0 < itemY.Number ? -1 : 0.0 == itemY.Number ? 0 : 1;
							break;
						default:
							cmp = itemX.CompareAsPivotValue(itemY);
							break;
					}
					break;
				case PivotValueType.Number:
					switch (typeY)
					{
						case PivotValueType.Error:
							return -1;
						case PivotValueType.Empty:
							cmp = itemX.Number < 0.0 ? -1 : itemX.Number == 0.0 ? 0 : 1;
							break;
						case PivotValueType.Number:
							cmp = itemX.Number < itemY.Number ? -1 : itemX.Number == itemY.Number ? 0 : 1;
							break;
						default:
							cmp = itemX.CompareAsPivotValue(itemY);
							break;
					}
					break;
				default:
					cmp = itemX.CompareAsPivotValue(itemY);
					break;
			}

			return isAsc ? cmp : -cmp;
		}
	}
}
