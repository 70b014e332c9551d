/*
 * Describes one comment author: display name, provider and user ids read through IAuthor, a Guid
 * that stays empty for legacy authors, and an ARGB colour set by Authors.Add.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    internal sealed class Author : IAuthor
    {
        internal string _displayName;
        internal Guid _id;
        internal string _userId;
        internal string _providerId;
        internal uint _color;

        internal Author() { }

        internal Author(string displayName)
        {
            _displayName = displayName;
        }

        public Author(string displayName, string providerId, string userId)
        {
            _displayName = displayName;
            _providerId = providerId;
            _userId = userId;
        }

        string IAuthor.Name => _displayName;

        string IAuthor.ProviderID => _providerId;

        string IAuthor.UserID => _userId;

        /// <summary>
        /// Any non-empty Guid counts, including the one GetOrSet generates for each new author.
        /// </summary>
        internal bool IsThreadedCommentAuthor() => !_id.Equals(Guid.Empty);
    }
}
