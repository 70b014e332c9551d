using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of <see cref="CategoryGrouping" /> elements. This class cannot be inherited.
	/// </summary>
	[Serializable]
	public sealed class CategoryGroupingCollection : Collection<CategoryGrouping>
	{
		/// <summary>
		/// Creates a new instance of the <see cref="CategoryGroupingCollection" /> class.
		/// </summary>
		public CategoryGroupingCollection()
		{
		}
		/// <summary>
		/// A null argument is ignored rather than throwing; items are added one by one through Add,
		/// so any insert hooks of Collection apply to each.
		/// </summary>
		public void AddRange(IEnumerable<CategoryGrouping> collection)
		{
			if (collection == null)
				return;

			foreach (var item in collection)
				Add(item);
		}
	}
}
