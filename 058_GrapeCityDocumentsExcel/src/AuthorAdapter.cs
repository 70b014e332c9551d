/*
 * Adapts a NamedEntry to IAuthor, so the author's name, alias and code read and write the entry's
 * Name, DisplayName and Id.
 */
namespace GrapeCity.Documents.Excel
{
    internal class AuthorAdapter : IAuthor
    {
        private NamedEntry _entry;

        public AuthorAdapter(string name, string key)
        {
            // The arguments go to NamedEntry in key, name order.
            _entry = new NamedEntry(key, name);
        }

        public AuthorAdapter(NamedEntry entry)
        {
            _entry = entry;
        }

        public string Name
        {
            get
            {
                return _entry.Name;
            }
            set
            {
                // Setting Name also overwrites DisplayName, so any Alias set earlier is lost.
                _entry.Name = value;
                _entry.DisplayName = value;
            }
        }

        public string Alias
        {
            get
            {
                return _entry.DisplayName;
            }
            set
            {
                _entry.DisplayName = value;
            }
        }

        public string Code
        {
            get
            {
                return _entry.Id;
            }
        }
    }
}
