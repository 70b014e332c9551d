/*
 * Holds the per-entry state that StyleIdResolver reads and updates while assigning ids: the ids
 * already taken, the map from original to assigned id, a reverse map that is looked up before
 * assigning, name renames and a StyleCounter for new indices. Owner links the entry back to the
 * StyleRegistry whose SlotAllocator feeds that counter.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class FormatEntry
    {
        /// <summary>
        /// One shared empty map for all instances; it is exposed only as read-only, so callers
        /// cannot add to it.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, int> emptyMap = new Dictionary<int, int>();
        private readonly HashSet<int> usedIds = new HashSet<int>();
        private readonly Dictionary<int, int> idMap = new Dictionary<int, int>();
        private readonly Dictionary<int, int> reverseMap = new Dictionary<int, int>();
        private readonly Dictionary<string, string> names = new Dictionary<string, string>();
        private readonly StyleCounter counters = new StyleCounter();

        public FormatEntry(int id, StyleRegistry owner)
        {
            this.id = id;
            this.owner = owner;
        }
        private readonly int id;
        private readonly StyleRegistry owner;


        public int Id
        {
            get { return id; }
        }

        public StyleRegistry Owner
        {
            get { return owner; }
        }

        public HashSet<int> UsedIds
        {
            get { return usedIds; }
        }

        public Dictionary<int, int> IdMap
        {
            get { return idMap; }
        }

        public Dictionary<int, int> ReverseMap
        {
            get { return reverseMap; }
        }

        public Dictionary<string, string> Names
        {
            get { return names; }
        }

        public StyleCounter Counters
        {
            get { return counters; }
        }

        public static IReadOnlyDictionary<int, int> EmptyMap => FormatEntry.emptyMap;
    }
}
