/*
 * Decides whether a snapshot's result tree holds data by walking data regions recursively. Lists
 * and tablixes are the only region kinds that can count as non-empty.
 */
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.ReportsCore
{
	internal static class ReportDataSnapshotExtensions
	{
		public static bool HasData(this ReportDataSnapshot data)
		{
			return HasData(data.ResultTree.Data);
		}

		private static bool HasData(DataTree<object>.Scope data, bool checkValue = false)
		{
			return data.Regions.Any(x => HasData(x, checkValue)) || (checkValue && data.Values.Length > 0);
		}

		private static bool HasData(DataTree<object>.DataRegion x, bool checkValue)
		{
			switch (x)
			{
				case DataTree<object>.List li:
					// A list with exactly one group counts only if that group's scope has regions
					// or values, because the value check is forced on for it. With any other
					// number of groups, at least one group is enough.
					if (li.Groups.Count == 1)
					{
						return HasData(x.Scope, checkValue) ||
							   HasData(li.Groups.FirstOrDefault() as DataTree<object>.Scope, true);
					}
					return HasData(x.Scope, checkValue) || li.Groups.Count > 0;
				case DataTree<object>.Tablix ti:
					// A tablix whose single body row has no cells counts as empty.
					if (ti.Body.Count == 1 && ti.Body[0].Cells.Length == 0)
						return false;
					return ti.Body != null && ti.Body.Count > 0;
			}
			return false;
		}
	}
}
