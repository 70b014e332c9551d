/*
 * Keeps an ordered list of NamedEntry objects and finds or removes them by Name or Id through
 * linear scans with exact, case-sensitive string Equals. Each lookup and removal acts on the first
 * match only. The list is created lazily the first time Entries is read. GetOrAdd returns the
 * first entry with the given name and appends a new one with a fresh GUID when none matches. A
 * null or empty name instead yields the last entry through GetLastOrDefault, which first adds a
 * blank-named entry if the list is empty.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class NamedEntryCollection
    {
#nullable enable
        private List<NamedEntry>? entries;

        private List<NamedEntry> StoredEntries
        {
            get
            {
                return entries;
            }
            set
            {
                entries = value;
            }
        }

        /// <summary>
        /// Assigning null is allowed, because the next read replaces it with a new empty list.
        /// </summary>
        public List<NamedEntry> Entries
        {
            get
            {
                if (StoredEntries == null)
                {
                    StoredEntries = new List<NamedEntry>();
                }
                return StoredEntries;
            }
            set
            {
                StoredEntries = value;
            }
        }

        public NamedEntry GetOrAdd(string? name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // On an empty collection, GetOrAdd(null) adds an entry named "" and returns it.
                // With entries [a, b], it returns b and adds nothing.
                return GetLastOrDefault();
            }
            NamedEntry entry = this.FindByName(name!);
            if (entry == null)
            {
                string id = System.Guid.NewGuid().ToString();
                entry = new NamedEntry(name!, id);
                this.Entries.Add(entry);
            }
            return entry;
        }
#nullable restore

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "A" does not find an entry named "a".
        /// </summary>
        public NamedEntry FindByName(string name)
        {
            foreach (NamedEntry entry in this.Entries)
            {
                if (entry.Name.Equals(name))
                {
                    return entry;
                }
            }
            return null;
        }

        public NamedEntry FindById(string id)
        {
            foreach (NamedEntry entry in this.Entries)
            {
                if (entry.Id.Equals(id))
                {
                    return entry;
                }
            }
            return null;
        }

        public NamedEntry FindByKey(string key)
        {
            foreach (NamedEntry entry in this.Entries)
            {
                if (entry.Name.Equals(key))
                {
                    return entry;
                }
            }
            return null;
        }

        public NamedEntry GetLastOrDefault()
        {
            // Count is never negative, so this runs only on an empty list. Afterward at least one
            // entry exists, so the index below is valid.
            if (this.Entries.Count <= 0)
            {
                this.Entries.Add(new NamedEntry("", null));
            }
            return this.Entries[this.Entries.Count - 1];
        }

        public void RemoveByName(string name)
        {
            foreach (NamedEntry entry in this.Entries)
            {
                if (entry.Name.Equals(name))
                {
                    // Returning right after Remove ends the loop before the changed list is
                    // enumerated again. Later entries with the same name stay in the list.
                    this.Entries.Remove(entry);
                    return;
                }
            }
        }

        public void RemoveById(string id)
        {
            foreach (NamedEntry entry in this.Entries)
            {
                if (entry.Id.Equals(id))
                {
                    this.Entries.Remove(entry);
                    return;
                }
            }
        }
    }
}
