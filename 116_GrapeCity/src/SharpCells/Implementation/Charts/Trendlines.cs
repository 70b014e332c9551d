/*
 * Keeps a list of trendlines. Add creates each one with every setting from the arguments, and
 * Delete removes it by reference.
 */
namespace GrapeCity.SharpCells.Implementation.Charts
{
	using System;
	using System.Collections;

	internal class Trendlines : IEnumerable
	{
		private WorkbookData workbook;
		private ArrayList trendlines=new ArrayList();

		public Trendlines(WorkbookData workbook)
		{
			this.workbook=workbook;
		}

		internal void Delete(Trendline trendline)
		{
			// Removal does not renumber the remaining trendlines' Index values.
			trendlines.Remove(trendline);
		}

		public long Count
		{
			get { return trendlines.Count; }
		}

		public Trendline Add(TrendlineType type, long order, long period, long forward, long backward, double intercept, bool displayEquation, bool displayRSquared, string name)
		{
			// The new index is the list length before adding. Example: after adding three
			// trendlines (0, 1, 2) and deleting index 1, the next one also gets index 2.
			Trendline t=new Trendline(workbook, trendlines.Count, this);

			t.Type				=type;
			t.Order				=order;
			t.Period			=period;
			t.Forward			=forward;
			t.Backward			=backward;
			t.Intercept			=intercept;
			t.DisplayEquation	=displayEquation;
			t.DisplayRSquared	=displayRSquared;
			t.Name				=name;

			this.trendlines.Add(t);

			return t;
		}

		public Trendline this[int index]
		{
			get
			{
				return trendlines[index] as Trendline;
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return trendlines.GetEnumerator();
		}
	}
}
