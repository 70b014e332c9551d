using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace GrapeCity.QuaveRen.PageReportModel {
	/// <summary>
	/// Represents a collection of SeriesGrouping objects.
	/// </summary>
	[Serializable]
	public sealed class SeriesGroupingCollection : Collection<SeriesGrouping> {
		
		/// <summary>
		/// Adds objects to the end of the collection.
		/// </summary>
		/// <param name="collection">
		/// A sequence of objects to be added to the end of the collection. 
		/// The collection itself cannot be null, but it can contain elements that are null.
		/// </param>
		public void AddRange(IEnumerable<SeriesGrouping> collection) {
			// A null sequence is ignored instead of throwing. Null elements are added as they are.
			if (collection == null)
				return;

			foreach (SeriesGrouping grouping in collection)
				Add(grouping);
		}
	}
}
