/*
 * Holds an immutable set of search options that compares by value, so two separately built
 * instances with equal fields are equal and hash the same.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;

    public sealed class FindOptions
    {
        public readonly string Text;
        public readonly bool MatchCase;
        public readonly bool WholeWord;
        public readonly bool SearchBackward;

        public FindOptions(string text) : this(text, false, false, false)
        {
        }

        public FindOptions(string text, bool matchCase, bool wholeWord, bool searchBackward)
        {
            // Both null and empty text throw ArgumentNullException, so Text is never null or empty
            // afterwards.
            if(string.IsNullOrEmpty(text))
                throw new ArgumentNullException(nameof(text));
            this.Text = text;
            this.MatchCase = matchCase;
            this.WholeWord = wholeWord;
            this.SearchBackward = searchBackward;
        }

        #region Equality

        public override bool Equals(object o)
        {
            if(ReferenceEquals(null, o)) return false;
            if(ReferenceEquals(this, o)) return true;
            // Only an exact FindOptions type counts as equal.
            if(!o.GetType().Equals(typeof(FindOptions))) return false;
            return Equals((FindOptions)o);
        }

        public bool Equals(FindOptions other)
        {
            if(ReferenceEquals(null, other)) return false;
            if(ReferenceEquals(this, other)) return true;
            // The static object.Equals on two strings compares them ordinally and
            // case-sensitively, whatever MatchCase says.
            return Equals(other.Text, Text) && other.MatchCase.Equals(MatchCase) &&
                   other.WholeWord.Equals(WholeWord) && other.SearchBackward.Equals(SearchBackward);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The null branch cannot be reached because the constructor rejects null text.
                var result = Text != null ? Text.GetHashCode() : 0;
                // Multiplying by 397 before each XOR makes the hash depend on field order, so
                // options that differ only in which flag is set hash differently.
                result = (result * 397) ^ MatchCase.GetHashCode();
                result = (result * 397) ^ WholeWord.GetHashCode();
                result = (result * 397) ^ SearchBackward.GetHashCode();
                return result;
            }
        }

        #endregion

        public override string ToString()
        {
            // Text "abc" with only MatchCase set gives "\"abc\" case"; flags that are off add
            // nothing.
            return string.Format(@"""{0}""{1}{2}{3}", Text, MatchCase ? " case" : "", WholeWord ? " word" : "",
                SearchBackward ? " backward" : "");
        }
    }
}
