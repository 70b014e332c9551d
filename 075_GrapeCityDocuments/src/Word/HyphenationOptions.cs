using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a set of hyphenation options.
    /// </summary>
    public class HyphenationOptions : FormattingBag
    {
        internal HyphenationOptions(IFormattingSource2 provider, string className)
            : base(provider, className)
        {
        }

        /// <summary>
        /// Gets or sets whether automatic hyphenation is enabled.
        /// </summary>
        public bool AutoHyphenation
        {
            get => GetPropertyFormatting(false, nameof(AutoHyphenation));
            set => SetPropertyFormatting(value, nameof(AutoHyphenation));
        }

        /// <summary>
        /// Gets or sets whether the number of consecutive hyphens
        /// that appear in paragraph text is limited.
        /// </summary>
        public UInt16 ConsecutiveHyphensLimit
        {
            // Zero is the default when no value is stored.
            get => GetPropertyFormatting<UInt16>(0, nameof(ConsecutiveHyphensLimit));
            set => SetPropertyFormatting(value, nameof(ConsecutiveHyphensLimit));
        }

        /// <summary>
        /// Gets or sets whether the hyphenation is applied to words
        /// typed in all capital letters.
        /// </summary>
        public bool HyphenateCaps
        {
            // Reads as true when unset, so clearing the stored value turns this on.
            get => GetPropertyFormatting(true, nameof(HyphenateCaps));
            set => SetPropertyFormatting(value, nameof(HyphenateCaps));
        }

        /// <summary>
        /// Gets or sets width between when a line ends and the hyphenation zone.
        /// </summary>
        public float HyphenationZone
        {
            // Defaults to 18 when no value is stored.
            get => GetPropertyFormatting(18F, nameof(HyphenationZone));
            set => SetPropertyFormatting(value, nameof(HyphenationZone));
        }
    }
}
