using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Export.Word.Section
{
	/// <summary>
	/// Groups page objects that share a horizontal band between top and bottom.
	/// </summary>
	internal class Span
	{
#pragma warning disable CA1051
		/// <summary>
		/// Top boundary of the span.
		/// </summary>
		public int top;

		/// <summary>
		/// Bottom boundary of the span.
		/// </summary>
		public int bottom;

		/// <summary>
		/// Array of page objects that
		/// this span has been created with.
		/// </summary>
		public ArrayList objects;

		/// <summary>
		/// This is an id of dummy page object,
		/// used to find span's topmost page object.
		/// </summary>
		public const int DEBUGIDPAGEO = -66;
#pragma warning restore CA1051

		/// <summary>
		/// Creates a new span.
		/// </summary>
		public Span()
		{
			// Starts empty so objects can be added before any sorting or lookup.
			objects = new ArrayList();
		}

		/// <summary>
		/// Gets a page object contained in span
		/// at a given index.
		/// </summary>
		/// <param name="index">Index of the object in the array.</param>
		/// <returns>Page object.</returns>
		public PageObject GetPageObject(int index)
		{
			// Returns null when the entry at the index is not a PageObject; an index outside the
			// list throws.
			return objects[index] as PageObject;
		}

		/// <summary>
		/// Sorts page objects of this span
		/// by their bottom, descending.
		/// </summary>
		public void sortPageObjectsBottmDescending()
		{
			// The comparer is shared through its singleton, so no comparer instance is created per
			// sort.
			objects.Sort(PageObject.SortPageObjectsByBottomDecending.Singleton);
		}
	}
}
