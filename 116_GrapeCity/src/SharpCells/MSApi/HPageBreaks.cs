/*
 * Presents the horizontal page breaks of a set of sheets as one flat collection, skipping sheets
 * that are not worksheets. Count, the indexer and the enumerator all walk the sheets in list order
 * and the breaks within each, so an index counts through the first worksheet's breaks before the
 * next. Add stores one shared break object on every worksheet, and Remove takes it out of each
 * list that contains it.
 */
using System;

using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal class HPageBreaks : IEnumerable
	{
		private IList<SheetData> _sheets;

		public HPageBreaks(IList<SheetData> sheets)
		{
			_sheets = sheets;

		}

		public void Remove(HPageBreak hPageBreak)
		{
			foreach (SheetData data in _sheets)
			{
				if (data is WorksheetData)
				{
					WorksheetData wsData = (WorksheetData)data;

					// Removes the break from every worksheet that holds it, since Add put the
					// same object on every worksheet.
					if (wsData.HPageBreaks.Contains(hPageBreak.impl))
						wsData.HPageBreaks.Remove(hPageBreak.impl);
				}
			}
		}

		/// <summary>
		/// A break created by Add sits on each worksheet, so it is counted once per worksheet.
		/// </summary>
		public int Count
		{
			get
			{
				int count = 0;
				foreach (SheetData data in _sheets)
				{
					if (data is WorksheetData)
					{
						WorksheetData worksheetData = (WorksheetData)data;
						count += worksheetData.HPageBreaks.Count;
					}
				}
				return count;
			}
		}

		public HPageBreak this[int index]
		{
			get
			{
				foreach (SheetData data in _sheets)
				{
					if (data is WorksheetData)
					{
						WorksheetData worksheetData = (WorksheetData)data;
						// Subtracts each worksheet's break count until the index fits. With 2
						// breaks on the first worksheet and 3 on the second, index 3 becomes 1 and
						// returns break 1 of the second worksheet.
						if ((worksheetData.HPageBreaks.Count - 1) >= index)
							return new HPageBreak(
								((GrapeCity.SharpCells.Implementation.HPageBreak)
								worksheetData.HPageBreaks[index]), 
								this, worksheetData);
						else
							index -= worksheetData.HPageBreaks.Count;
					}
				}
				throw new ArgumentOutOfRangeException(
					String.Format(CultureInfo.InvariantCulture,
					Resources.GetString("NotFound"),
					"HPageBreak", index));
			}
		}

		public HPageBreak Add(Range location)
		{

			// Only the location's row is used; the new break is built from it alone.
			GrapeCity.SharpCells.Implementation.HPageBreak hpgBreaksItem = 
				new GrapeCity.SharpCells.Implementation.HPageBreak(
				location.Row);

			WorksheetData firstWsData = null;
			
			foreach (SheetData data in _sheets)
			{
				if (data is WorksheetData)
				{
					WorksheetData worksheetData = (WorksheetData)data;
					if (firstWsData == null)
						firstWsData = worksheetData;
					worksheetData.HPageBreaks.Add(hpgBreaksItem);
				}
			}

			if (firstWsData != null)
			{

				// The wrapper is tied to the first worksheet, which Location uses to build its
				// range.
				return new HPageBreak(hpgBreaksItem, this, firstWsData);
			}

			throw new ArgumentOutOfRangeException(
				String.Format(CultureInfo.InvariantCulture,
				Resources.GetString("NotFound"),
				"Sheet", location.Worksheet.Name));

		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : IEnumerator
		{
			IEnumerator sheetEnumerator;
			IEnumerator breaksEnumerator;

			HPageBreaks breaks;
			/// <summary>
			/// Makes the first MoveNext skip breaksEnumerator, which may still be null or hold the
			/// previous pass's position after Reset, and go straight to the sheet loop.
			/// </summary>
			bool firstTime = true;
			public Enumerator(HPageBreaks breaks)
			{
				this.breaks = breaks;
				Reset();
			}

			#region IEnumerator Members

			public bool MoveNext()
			{
				if (!firstTime)
				{
					if (breaksEnumerator != null && breaksEnumerator.MoveNext())
						return true;
				}
				else
				{
					firstTime = false;
				}
				while (sheetEnumerator.MoveNext())
				{
					if (sheetEnumerator.Current is WorksheetData)
					{
						WorksheetData ws = (WorksheetData)sheetEnumerator.Current;
						breaksEnumerator = ws.HPageBreaks.GetEnumerator();
						if (breaksEnumerator.MoveNext())
							return true;
					}
				}
				return false;
			}

			public void Reset()
			{
				sheetEnumerator = breaks._sheets.GetEnumerator();
				firstTime = true;
			}

			/// <summary>
			/// Builds a fresh wrapper on every read, paired with the worksheet whose breaks are
			/// being walked.
			/// </summary>
			public object Current
			{
				get
				{
					return new HPageBreak(((GrapeCity.SharpCells.Implementation.HPageBreak)breaksEnumerator.Current), 
						breaks,
						(WorksheetData)sheetEnumerator.Current);
				}
			}

			#endregion
		}

		#endregion
	}

}
