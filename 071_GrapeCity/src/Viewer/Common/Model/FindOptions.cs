using System;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Document text search options.
    /// </summary>
    public sealed class FindOptions
    {
        /// <summary>
        /// Search options for finding a text.
        /// </summary>
        /// <param name="text">Text to search.</param>
        public FindOptions(string text)
            : this(text, false, false, false)
        {
        }

        /// <summary>
        /// Search options for finding a text.
        /// </summary>
        /// <param name="text">Text to search.</param>
        /// <param name="matchCase">Text comparison is case sensitive.</param>
        /// <param name="wholeWord">Find whole words only.</param>
        /// <param name="searchBackward">Search through document from bottom up.</param>
        public FindOptions(string text, bool matchCase, bool wholeWord, bool searchBackward)
        {
            // Empty text is rejected just like null, so every FindOptions has something to search
            // for.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            Text = text;
            MatchCase = matchCase;
            WholeWord = wholeWord;
            SearchBackward = searchBackward;
        }

        /// <summary>
        /// String to search.
        /// </summary>
        public readonly string Text;

        /// <summary>
        /// Case-sensitive comparison.
        /// </summary>
        public readonly bool MatchCase;

        /// <summary>
        /// Not partial matching.
        /// </summary>
        public readonly bool WholeWord;

        /// <summary>
        /// Search bottom-up.
        /// </summary>
        public readonly bool SearchBackward;

        /// <summary>
        /// Returns a value indicating whether the search options are equal.
        /// </summary>
        /// <param name="o">Other options.</param>
        /// <returns>True or false.</returns>
        public override bool Equals(object o)
        {
            if (o == null)
                return false;
            if (ReferenceEquals(this, o))
                return true;
            // Only an exact FindOptions type compares; this class is sealed, so no subclass can be
            // involved.
            if (o.GetType() != typeof (FindOptions))
                return false;

            return Equals((FindOptions)o);
        }

        /// <summary>
        /// Checks for strict equality.
        /// </summary>
        /// <param name="other">Other options.</param>
        /// <returns>True or false.</returns>
        public bool Equals(FindOptions other)
        {
            if (other == null)
                return false;

            // Without an overloaded operator, this test is reference equality, a shortcut before
            // comparing the fields.
            if (other == this)
                return true;

            // Text is compared ordinally and case-sensitively here, whatever MatchCase says, so
            // "Abc" and "abc" are different options.
            if (!object.Equals(other.Text, Text))
                return false;

            if (!other.MatchCase.Equals(MatchCase))
                return false;

            if (!other.WholeWord.Equals(WholeWord))
                return false;

            return other.SearchBackward.Equals(SearchBackward);
        }

        /// <summary>
        /// Generates a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Each field is folded in with the multiplier 397 so that options differing in one
            // flag get different hashes; overflow simply wraps.
            return (((((Text != null ? Text.GetHashCode() : 0) * 397) ^ MatchCase.GetHashCode()) * 397) ^ WholeWord.GetHashCode()) * 397 ^ SearchBackward.GetHashCode();
        }

        /// <summary>
        /// Prints search options.
        /// </summary>
        /// <returns>String representation of search options.</returns>
        public override string ToString()
        {
            // For example, text abc with case and backward set prints "abc" case backward.
            return string.Format("\"{0}\"{1}{2}{3}", Text, MatchCase ? " case" : "", WholeWord ? " word" : "", SearchBackward ? " backward" : "");
        }
    }
}
