/*
 * Keeps PhoneticEntry objects keyed by shared-string id and writes their text into the
 * SharedStringSink given at construction. Entries go in at a known id or at the id the sink
 * returns. They can later be renumbered with Remap or pruned with RemoveUnused.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    class PhoneticStore
    {
        Dictionary<int, PhoneticEntry> phonetics = new Dictionary<int, PhoneticEntry>();
        private readonly SharedStringSink strings;

        public PhoneticStore(SharedStringSink strings)
        {
            this.strings = strings;
        }

        /// <summary>
        /// Returns null when id has no entry.
        /// </summary>
        public PhoneticEntry Get(int id)
        {
            PhoneticEntry entry = null;
            phonetics.TryGetValue(id, out entry);
            return entry;
        }

        /// <summary>
        /// The sink's string is overwritten only for non-empty text; the entry replaces any earlier
        /// one at id.
        /// </summary>
        public void Add(int id, PhoneticEntry phonetic)
        {
            if (!string.IsNullOrEmpty(phonetic.Text))
            {
                strings.SetString(id, phonetic.Text);
            }
            phonetics[id] = phonetic;
        }

        public int Add(PhoneticEntry phonetic)
        {
            int num = strings.Add(phonetic.Text, true, true);
            phonetics[num] = phonetic;
            return num;
        }

        public bool Contains(int id)
        {
            return phonetics.ContainsKey(id);
        }

        public void Remove(int id)
        {
            phonetics.Remove(id);
        }

        /// <summary>
        /// Keys found in map move to their new id and the rest keep theirs. When two entries meet
        /// at one id, the one enumerated later wins.
        /// </summary>
        public void Remap(Dictionary<int, int> map)
        {
            Dictionary<int, PhoneticEntry> dictionary = new Dictionary<int, PhoneticEntry>();
            foreach (KeyValuePair<int, PhoneticEntry> item in phonetics)
            {
                if (map.ContainsKey(item.Key))
                {
                    dictionary[map[item.Key]] = phonetics[item.Key];
                }
                else
                {
                    dictionary[item.Key] = item.Value;
                }
            }
            this.phonetics = dictionary;
        }

        /// <summary>
        /// Removes each id i whose used[i] is false; ids at or past used.Length are kept.
        /// </summary>
        public void RemoveUnused(bool[] used)
        {
            for (int i = 0; i < used.Length; i++)
            {
                if (!used[i])
                {
                    phonetics.Remove(i);
                }
            }
        }
    }
}
