/*
 * Holds one entry's name, display name, id and status as plain strings. The name-taking
 * constructor gives a missing id a new GUID string, copies the name into the display name and sets
 * the status to "None". Duplicate returns a separate object with the same four values, Id
 * included.
 */
using System.Text.Json.Serialization;
using System;

namespace GrapeCity.Documents.Excel
{
    internal class NamedEntry
    {
        private string displayName;

        private string id;

        private string name;

        private string status;

        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = (value);
            }
        }

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = (value);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = (value);
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = (value);
            }
        }

        /// <summary>
        /// Leaves all four fields null. Duplicate relies on this and assigns each field in its
        /// initializer.
        /// </summary>
        public NamedEntry()
        {
        }

        public NamedEntry(string name, string id = null)
        {
            // Only null triggers a fresh GUID, so entries built without an id get distinct ids,
            // while an empty string id is kept as given.
            if (id == null)
            {
                this.Id = System.Guid.NewGuid().ToString();
            }
            else
            {
                this.Id = id;
            }
            this.Name = name;
            // The display name starts equal to Name, but a later change to one is not copied to
            // the other.
            this.DisplayName = name;
            this.Status = "None";
        }

        /// <summary>
        /// The copy shares the original's Id, so FindById on a list holding both returns whichever
        /// comes first.
        /// </summary>
        public NamedEntry Duplicate()
        {
            NamedEntry copy = new NamedEntry()
            {
                DisplayName = this.DisplayName,
                Name = this.Name,
                Status = this.Status,
                Id = this.Id
            };
            return copy;
        }
    }
}
