using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the other names of a style (its aliases).
    /// </summary>
    public class AliasCollection : IReadOnlyCollection<string>
    {
        private readonly Style _style;
        private readonly List<string> _aliases = new List<string>();

        internal AliasCollection(Style style)
        {
            _style = style;
        }

        internal AliasCollection(Style style, AliasCollection source)
            : this(style)
        {
            _aliases.AddRange(source._aliases);
        }

        /// <summary>
        /// Gets the number of aliases.
        /// </summary>
        public int Count => _aliases.Count;

        /// <summary>
        /// Adds an alias; an alias the style already has is not added again.
        /// </summary>
        /// <param name="alias">The alias.</param>
        public void Add(string alias)
        {
            if (string.IsNullOrWhiteSpace(alias))
                throw new ArgumentException(nameof(alias));
            if (!Contains(alias))
                _aliases.Add(alias);
        }

        /// <summary>
        /// Removes an alias.
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <returns>True when the alias was removed.</returns>
        public bool Remove(string alias) => _aliases.RemoveAll(a => string.Equals(a, alias, StringComparison.Ordinal)) > 0;

        /// <summary>
        /// Gets whether the style has the alias.
        /// </summary>
        /// <param name="alias">The alias.</param>
        public bool Contains(string alias) => _aliases.Contains(alias);

        /// <summary>
        /// Removes all aliases.
        /// </summary>
        public void Clear() => _aliases.Clear();

        public IEnumerator<string> GetEnumerator() => _aliases.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
