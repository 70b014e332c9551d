using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
  /// <summary>
  /// ListTools common tools
  /// </summary>
  internal sealed class ListTools
  {
		/// <summary>
		/// Copy all items from one collection to another
		/// </summary>
		/// <param name="sourceList">source list</param>
		/// <param name="destList">destination list</param>
		internal static void Copy(System.Collections.IList sourceList, System.Collections.IList destList)
		{
			// Both lists must be non-null. The exception names the first null argument, checking
			// sourceList before destList.
			if (sourceList == null || destList == null)
				throw new System.ArgumentNullException(sourceList == null ? "sourceList":"destList");
			
			// Items are appended to destList, which is not cleared first. An empty source leaves
			// it as it was, and duplicates are added again.
			foreach(object o in sourceList)
				destList.Add(o);
		}
	}
}
