/*
 * Holds a list of trendlines and a lock flag. The constructor starts with an empty list, and Clone
 * builds a new list holding each trendline's own Clone result in the same order.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class TrendlineList
	{
		private List<ChartTrendline> items;

		private bool isLocked;

		public List<ChartTrendline> Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
			}
		}

		public bool IsLocked
		{
			get
			{
				return this.isLocked;
			}
			set
			{
				this.isLocked = value;
			}
		}

		public TrendlineList()
			: base()
		{
			items = new List<ChartTrendline>();
		}

		public TrendlineList Clone()
		{
			TrendlineList clone = (TrendlineList)base.MemberwiseClone();
			if (items != null)
			{
				// A fresh list keeps additions and removals on the copy from showing in the
				// source; a null list stays null, and the lock flag carries over from the
				// memberwise copy.
				clone.items = new List<ChartTrendline>();
				foreach (ChartTrendline current in items)
				{
					clone.items.Add(current.Clone());
				}
			}
			return clone;
		}
	}
}
