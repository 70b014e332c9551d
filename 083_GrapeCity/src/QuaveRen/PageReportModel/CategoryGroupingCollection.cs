using System; 
using System.Collections; 
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel 
{
    /// <summary>
    /// The collection of CategoryGroupings.
    /// </summary>
	[Serializable()]
	public sealed class CategoryGroupingCollection : Collection<CategoryGrouping> 
	{ 
		/// <summary>
		/// Constructor.
		/// </summary>
		public CategoryGroupingCollection()
		{
		}

		/// <summary>
		/// Appends a collection of CategoryGrouping to the existing collection.
		/// </summary>
		/// <param name="collection">The items to append.</param>
		public void AddRange(IEnumerable<CategoryGrouping> collection)
		{
			// A null source is ignored rather than throwing, so appending nothing is not an error.
			if (collection == null)
				return;

			// Each item goes through Add, so any InsertItem override applies to it; items are
			// appended in source order and duplicates are kept.
			foreach (CategoryGrouping item in collection)
				this.Add(item);
		}
	}
}
