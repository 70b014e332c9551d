/*
 * Builds an array of distinct column names. Preferred names are placed first, then source names at
 * the same index, then numbered names for the remaining slots.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal static class ColumnNameHelper
	{
		internal const string DefaultFieldName = "Column";

		internal static string[] MakeUniqueColumnNames(string[] names, string[] preferredNames = null)
		{
			// With no preferred names, an all-null array the size of names is used, so the result
			// has one slot per source name. Otherwise the result length follows preferredNames.
			preferredNames = preferredNames != null && preferredNames.Length != 0 ? preferredNames : new string[names.Length];
			string[] result = new string[preferredNames.Length];
			HashSet<string> usedNames = new HashSet<string>();
			HashSet<int> pendingIndexes = new HashSet<int>();
			// Preferred names are taken as given, so duplicates among them are kept. They are also
			// reserved before any source name is considered.
			for (int i = 0; i < preferredNames.Length; i++)
			{
				string preferred = preferredNames[i];
				if (!string.IsNullOrEmpty(preferred))
				{
					result[i] = preferred;
					usedNames.Add(preferred);
				}
			}
			// A slot stays pending when its source name is missing, empty or already used.
			for (int i = 0; i < result.Length; i++)
			{
				if (string.IsNullOrEmpty(result[i]))
				{
					string candidate = names.Length > i ? names[i] : string.Empty;
					if (!string.IsNullOrEmpty(candidate) && !usedNames.Contains(candidate))
					{
						result[i] = candidate;
						usedNames.Add(candidate);
					}
					else
					{
						pendingIndexes.Add(i);
					}
				}
			}
			Dictionary<string, int> counters = new Dictionary<string, int>();
			// Pending slots are processed in the set's enumeration order. For example, names
			// ["Id","Id",""] give "Id", "Id1" and the resource fallback name followed by "1".
			foreach (int index in pendingIndexes)
			{
				string baseName = names.Length > index ? names[index] : string.Empty;
				string uniqueName = GetUniqueName(string.IsNullOrEmpty(baseName) ? ResourceStrings.GetString(17307) : baseName, usedNames, counters);
				result[index] = uniqueName;
				usedNames.Add(uniqueName);
			}
			return result;
		}

		/// <summary>
		/// The counters dictionary remembers the last suffix for each base name, so repeated bases
		/// continue numbering. Suffixes already taken are skipped: if "Id1" is used, "Id" yields
		/// "Id2".
		/// </summary>
		private static string GetUniqueName(string baseName, HashSet<string> usedNames, Dictionary<string, int> counters)
		{
			int counter = counters.ContainsKey(baseName) ? counters[baseName] : 0;
			string name;
			do
			{
				counter++;
				name = baseName + counter;
			}
			while (usedNames.Contains(name));
			counters[baseName] = counter;
			return name;
		}
	}
}
