/*
 * Keeps a NamedEntryCollection for a workbook and forwards add, remove and lookup calls to it,
 * creating the collection on first use.
 */
namespace GrapeCity.Documents.Excel
{
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

    internal class EntryOwner
    {
        private NamedEntryCollection entries;
        private Workbook2 owner;

        private NamedEntryCollection StoredEntries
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
        /// The getter never returns null: it makes an empty collection when none is stored,
        /// including after the setter was given null.
        /// </summary>
        public NamedEntryCollection Entries
        {
            get
            {
                if (StoredEntries == null)
                {
                    StoredEntries = new NamedEntryCollection();
                }
                return StoredEntries;
            }
            set
            {
                StoredEntries = value;
            }
        }

        private Workbook2 Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }


        public EntryOwner(Workbook2 tbl)
        {
            this.Owner = tbl;
        }

        /// <summary>
        /// Add and AddEntry both call GetOrAdd, and RemoveByName forwards to DeleteByName, so each
        /// pair behaves the same.
        /// </summary>
        public NamedEntry Add(string name)
        {
            return this.Entries.GetOrAdd(name);
        }
        public void RemoveByName(string tblNm)
        {
            this.DeleteByName(tblNm);
        }

        public void DeleteByName(string tblNm)
        {
            // The name passed in is handed to RemoveById.
            this.Entries.RemoveById(tblNm);
        }

        public NamedEntry AddEntry(string newName)
        {
            return this.Entries.GetOrAdd(newName);
        }

        public NamedEntry GetEntry(string tblNm)
        {
            return this.Entries.FindByName(tblNm);
        }

        public List<NamedEntry> GetEntries()
        {
            return this.Entries.Entries;
        }

        /// <summary>
        /// Unlike GetEntry, which uses FindByName, this looks the same kind of string up through
        /// FindById.
        /// </summary>
        public NamedEntry FindEntry(string newName)
        {
            return this.Entries.FindById(newName);
        }
    }
}
