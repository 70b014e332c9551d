using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides data for the Range.Replacing event.
    /// <para>
    /// The Range.Replacing event occurs when <see cref="Range.ReplaceAll(string, string, GrapeCity.Documents.Word.ReplaceOptions)" /> 
    /// finds a match and passes the found match in the <see cref="Range" /> to this event, before the method performs the replacement.
    /// Within the subscription method, the programmer can modify the <see cref="Replacement" /> member of this class, as 
    /// <see cref="Range.ReplaceAll(string, string, GrapeCity.Documents.Word.ReplaceOptions)" /> will use the final replacement defined here.
    /// </para>
    /// </summary>
    public class ReplacingArgs
    {
        /// <summary>
        /// Regex match details for the match. They are passed through exactly as ReplaceAll
        /// supplies them.
        /// </summary>
        private readonly MatchDetails regexDetails;
        private readonly Range matchRange;
        private readonly string foundText;
        private readonly int startIndex;
        private readonly int endIndex;
        private string replacement;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplacingArgs"/> class.
        /// </summary>
        internal ReplacingArgs(Range matchRange, string foundText, MatchDetails regexDetails, int startIndex, int endIndex, string replacement)
        {
            this.matchRange = matchRange;
            this.foundText = foundText;
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            // Goes through the property so that a handler later sees and overrides the same field
            // that the replacement step reads back.
            Replacement = replacement;
            this.regexDetails = regexDetails;
        }

        public MatchDetails RegexDetails
        {
            get { return regexDetails; }
        }

        /// <summary>
        /// Gets the range containing the currently found match.
        /// </summary>
        public Range MatchRange
        {
            get { return matchRange; }
        }

        /// <summary>
        /// Gets the text of the current found match.
        /// </summary>
        public string FoundText
        {
            get { return foundText; }
        }

        /// <summary>
        /// Gets the start index of the current found match.
        /// </summary>
        public int StartIndex
        {
            get { return startIndex; }
        }

        /// <summary>
        /// Gets the end index of the current found match.
        /// </summary>
        public int EndIndex
        {
            get { return endIndex; }
        }

        /// <summary>
        /// Gets or sets the current replacement text. When using <see cref="Range.ReplaceAll(string, string, GrapeCity.Documents.Word.ReplaceOptions)"/> and its overloads, 
        /// if you modify this member in the subscription method, the replacement text given to the ReplaceAll will be overridden by the value assigned to it in the subscription method.
        /// If you modify this member during <see cref="Range.Find(string, GrapeCity.Documents.Word.FindOptions)"/> or its overloads, the text assigned to this member is changed in the document.
        /// </summary>
        public string Replacement
        {
            get { return replacement; }
            // Handlers may assign any value here, null included; this class applies no check.
            set { replacement = value; }
        }
    }
}
