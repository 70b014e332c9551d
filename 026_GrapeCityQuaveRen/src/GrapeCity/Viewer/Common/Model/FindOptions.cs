/*
 * Immutable search request made of the text and three flags: match case, whole word and backward.
 * Null or empty text is rejected with ArgumentNullException. Equality covers all four fields, with
 * a hash built from the same fields. ToString gives a compact summary.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
	public sealed class FindOptions
	{
		public readonly string Text;
		public readonly bool MatchCase;
		public readonly bool WholeWord;
		public readonly bool SearchBackward;

		public FindOptions(string text)
			: this(text, false, false, false)
		{
		}

		public FindOptions(string text, bool matchCase, bool wholeWord, bool searchBackward)
		{
			if (string.IsNullOrEmpty(text))
				throw new ArgumentNullException("text");
			Text = text;
			MatchCase = matchCase;
			WholeWord = wholeWord;
			SearchBackward = searchBackward;
		}

		public override bool Equals(object o)
		{
			if (o == null)
				return false;
			if (ReferenceEquals(this, o))
				return true;
			if (o.GetType() != typeof(FindOptions))
				return false;
			return Equals((FindOptions)o);
		}

		public bool Equals(FindOptions other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// Text is compared with exact, case-sensitive string equality.
			return object.Equals(other.Text, Text) && other.MatchCase.Equals(MatchCase) && other.WholeWord.Equals(WholeWord) &&
				   other.SearchBackward.Equals(SearchBackward);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = Text != null ? Text.GetHashCode() : 0;
				result = (result * 397) ^ MatchCase.GetHashCode();
				result = (result * 397) ^ WholeWord.GetHashCode();
				result = (result * 397) ^ SearchBackward.GetHashCode();
				return result;
			}
		}

		public override string ToString()
		{
			// For example, "abc" with match case and backward gives "abc" case backward, with the
			// text in quotes.
			return string.Format(@"""{0}""{1}{2}{3}", Text, MatchCase ? " case" : "", WholeWord ? " word" : "", SearchBackward ? " backward" : "");
		}
	}
}
