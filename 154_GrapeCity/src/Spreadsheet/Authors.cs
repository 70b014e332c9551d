/*
 * Keeps a set of comment authors and gives each one a display colour. Authors with a Guid go into
 * an id dictionary and into an ordered array that GetOrSet scans by name, provider and user id.
 * Authors with an empty Guid go only into a dictionary keyed by display name. Each Add takes the
 * next entry of a 16-colour palette, starting from a random index and wrapping back to 0.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    public sealed class Authors
    {
        /// <summary>
        /// Sixteen ARGB values that Add cycles through; GetColor turns a stored value back into a
        /// Color.
        /// </summary>
        private static uint[] s_colorPalette = { 0xFF038386, 0xFF4F6BED, 0xFFD13438, 0xFF567C73, 0xFF986F0B, 0xFF7A7574, 0xFF0078D4, 0xFF613F32, 0xFFA4262C, 0xFF8764B8, 0xFF750B1C, 0xFF004E8C, 0xFFE3008C, 0xFF373277, 0xFF005E50, 0xFF498205 };

        private DynamicArray<Author> _authors;
        internal Dictionary<Guid, Author> _authorsLookup;
        internal Dictionary<string, Author> _legacyAuthorsLookup;

        private int _colorId;
        // net48 has no Random.Shared: one generator for the workbooks' author colours.
        private static readonly System.Random s_random = new System.Random();

        internal Authors()
        {
            _authors = new DynamicArray<Author>(0);
            _authorsLookup = new Dictionary<Guid,Author>();
            _legacyAuthorsLookup = new Dictionary<string, Author>(StringComparer.Ordinal);
            // Random.Next excludes its upper bound, so the first colour index is between 0 and 14.
            _colorId = s_random.Next(0, s_colorPalette.Length - 1);
        }

        internal void Add(Author person)
        {
            Guid id = person._id;

            // Dictionary.Add throws if the display name or the id is already present.
            if (id.Equals(Guid.Empty))
            {
                _legacyAuthorsLookup.Add(person._displayName, person);
            }
            else
            {
                _authorsLookup.Add(id, person);
                _authors.Add(person);
            }

            int id2 = _colorId;
            person._color = s_colorPalette[id2];

            Authors @this = this;
            int newId2 = id2 + 1;
            id2 = newId2;
            // Wraps after the last slot: with _colorId at 15 the author gets palette[15] and the
            // next index becomes 0.
            @this._colorId = newId2 == s_colorPalette.Length ? 0 : id2;
        }

        internal Author Get(Guid id)
        {
            if (!_authorsLookup.TryGetValue(id, out Author person))
                return null;

            return person;
        }

        internal Author GetOrSet(string displayName, string providerId, string userId)
        {
            // Reads the backing array directly; only the first _size slots hold authors, and
            // legacy authors are never among them.
            var authors = _authors._innerArray;
            var authorsCount = _authors._size;

            for (int author = 0; author < authorsCount; author++)
            {
                var person = authors[author];
                if (string.Equals(person._displayName, displayName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(person._providerId, providerId, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(person._userId, userId, StringComparison.OrdinalIgnoreCase))
                {
                    return person;
                }
            }

            var newPerson = new Author(displayName, providerId, userId);
            // A fresh Guid makes Add put the author in the id lookup and the array, so later calls
            // with the same strings, compared case-insensitively, return this author.
            newPerson._id = Guid.NewGuid();
            Add(newPerson);

            return newPerson;
        }

        public Color GetColor(IAuthor author)
        {
            // The cast throws InvalidCastException for any IAuthor implementation other than
            // Author.
            return Color.FromArgb(((Author)author)._color);
        }
    }
}
