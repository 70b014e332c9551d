/*
 * Deduplicating string table: Add stores each distinct text once and returns its code, the
 * dictionary finds existing text without scanning, and codes equal list positions in both
 * directions.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace GrapeCity.SpreadBuilder.Cells
{
	internal class SharedStrings
	{
		private StringCollection stringEntries;
		private System.Collections.Generic.IDictionary<string, int> stringEntryToIndexMap;

		private const int InitialCapacity = 151;

		public SharedStrings()
		{
			stringEntryToIndexMap = new System.Collections.Generic.Dictionary<string, int>(InitialCapacity);
			stringEntries = new StringCollection();
		}

		public int Add(string entry)
		{
			if (entry == null)
				throw new ArgumentNullException("entry");

			int index;
			// Repeated text returns its first code, e.g. Add("a") gives 0, Add("b") gives 1, and
			// Add("a") gives 0 again.
			if (stringEntryToIndexMap.TryGetValue(entry, out index))
				return MapIndexToCode(index);

			int stringCode = stringEntries.Add(entry);
			stringEntryToIndexMap.Add(entry, stringCode);
			return MapIndexToCode(stringCode);
		}

		public string this[int stringCode]
		{
			get { return stringEntries[MapCodeToIndex(stringCode)]; }
		}

		public int[] StringCodes
		{
			get { return Enumerable.Range(0, stringEntries.Count).Select(i => MapIndexToCode(i)).ToArray(); }
		}

		public StringCollection Values
		{
			// Returns the live collection; the dictionary stays in step only when entries go
			// through Add.
			get { return stringEntries; }
		}

		public void Release(int code)
		{
			// Entries are never removed, so every code handed out stays valid for the table's
			// lifetime.
			return; // Don't do anything for the entry
		}

		public int MapCodeToIndex(int code)
		{
			return code; // The mapping is 1:1
		}

		private int MapIndexToCode(int index)
		{
			return index; // The mapping is 1:1
		}
	}
}
