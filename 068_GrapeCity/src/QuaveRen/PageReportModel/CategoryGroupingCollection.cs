/*
 * Holds CategoryGrouping items and adds a bulk AddRange.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class CategoryGroupingCollection : Collection<CategoryGrouping>
	{
		public CategoryGroupingCollection()
		{}

		public void AddRange(IEnumerable<CategoryGrouping> collection)
		{
			// A null sequence adds nothing instead of throwing; items are appended in order.
			if (collection == null) return;
			foreach (var e in collection)
			{
				Add(e);
			}
		}
	}
}
