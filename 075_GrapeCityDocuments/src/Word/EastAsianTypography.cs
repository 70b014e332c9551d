using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents East Asian settings applied to the text frame.
    /// </summary>
    public class EastAsianTypography : FormattingBag
    {
        internal EastAsianTypography(IFormattingSource2 provider, string className)
            : base(provider, className)
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="JustificationMode"/> .
        /// </summary>
        public JustificationMode JustificationMode
        {
            // Every getter passes the default returned when the bag holds no value for that
            // property name; the default here is DoNotCompress.
            get => GetPropertyFormatting(JustificationMode.DoNotCompress, nameof(JustificationMode));
            set => SetPropertyFormatting(value, nameof(JustificationMode));
        }

        /// <summary>
        /// Gets or sets whether extends the size of characters to make text lines align to the start
        /// and to the end of the bounding rectangle.
        /// </summary>
        public bool KerningByAlgorithm
        {
            // Reads as true when unset, so clearing the stored value turns this on rather than
            // off.
            get => GetPropertyFormatting(true, nameof(KerningByAlgorithm));
            set => SetPropertyFormatting(value, nameof(KerningByAlgorithm));
        }

        /// <summary>
        /// Gets or sets whether some optional characters (such as brackets) can be split between two lines.
        /// </summary>
        public bool StrictFirstAndLastChars
        {
            get => GetPropertyFormatting(false, nameof(StrictFirstAndLastChars));
            set => SetPropertyFormatting(value, nameof(StrictFirstAndLastChars));
        }

        /// <summary>
        /// Gets or sets the characters to avoid splitting after.
        /// </summary>
        public string NoLineBreakAfter
        {
            // A null default means unset; an empty string stored here is a distinct value from
            // unset.
            get => GetPropertyFormatting<string>(null, nameof(NoLineBreakAfter));
            set => SetPropertyFormatting(value, nameof(NoLineBreakAfter));
        }

        /// <summary>
        /// Gets or sets the language to avoid splitting characters after.
        /// </summary>
        public string NoLineBreakAfterLanguage
        {
            // Property names come from nameof, so renaming a property changes the key it reads and
            // writes in the formatting bag.
            get => GetPropertyFormatting<string>(null, nameof(NoLineBreakAfterLanguage));
            set => SetPropertyFormatting(value, nameof(NoLineBreakAfterLanguage));
        }

        /// <summary>
        /// Gets or sets the characters to avoid splitting before.
        /// </summary>
        public string NoLineBreakBefore
        {
            get => GetPropertyFormatting<string>(null, nameof(NoLineBreakBefore));
            set => SetPropertyFormatting(value, nameof(NoLineBreakBefore));
        }

        /// <summary>
        /// Gets or sets the language to avoid splitting characters before.
        /// </summary>
        public string NoLineBreakBeforeLanguage
        {
            get => GetPropertyFormatting<string>(null, nameof(NoLineBreakBeforeLanguage));
            set => SetPropertyFormatting(value, nameof(NoLineBreakBeforeLanguage));
        }
    }
}
