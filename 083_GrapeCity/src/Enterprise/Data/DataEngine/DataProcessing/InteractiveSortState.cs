/*
 * Keeps the interactive sorts for each scope id. Get returns null for an unknown id. Setting a
 * null or empty array removes the entry, so a stored array is never empty.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	using System.Collections.Generic;

	public class InteractiveSortState : Dictionary<int, InteractiveSort[]>
	{
		public InteractiveSort[] Get(int scopeId)
		{
			InteractiveSort[] result;
			if (this.TryGetValue(scopeId, out result))
				return result;
			return null;
		}

		public void Set(int scopeId, InteractiveSort[] sort)
		{
			if (sort == null || sort.Length == 0)
			{
				Remove(scopeId);
				return;
			}
			this[scopeId] = sort;
		}

		public void Set(int scopeId, InteractiveSort sort)
		{
			Set(scopeId, new InteractiveSort[] { sort });
		}
	}
}
