using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Flags associated with a code point.
    /// </summary>
    [Flags]
    public enum CodePointFlags
    {
        /// <summary>
        /// Not a flag, just a convenient spelling for no flags.
        /// </summary>
        None = 0,
        /// <summary>
        /// This code point starts a grapheme cluster.
        /// </summary>
        GraphemeStart = 1,
        /// <summary>
        /// This code point starts a word.
        /// </summary>
        WordStart = 2,
        /// <summary>
        /// This code point is rotated sideways when it's part of vertical text.
        /// </summary>
        Sideways = 4,
        /// <summary>
        /// This code point is upright in vertical text if it's transformed.
        /// </summary>
        UprightIfTransformed = 8,
        /// <summary>
        /// This code point is considered as whitespace.
        /// </summary>
        Whitespace = 0x10,
        /// <summary>
        /// This code point is for tab stops.
        /// </summary>
        Tabulation = 0x20,
        /// <summary>
        /// This code point represents an inline object and is rendered at its position.
        /// </summary>
        InlineObject = 0x40,
        /// <summary>
        /// This code point may not be left at the end of a line.
        /// </summary>
        MayNotBreak = 0x0000,
        /// <summary>
        /// This code point can be left at the end of a line, even if the line isn't breaknable at the code point.
        /// </summary>
        CanBreak = 0x0100,
        /// <summary>
        /// This code point must be left at the end of a line.
        /// </summary>
        MustBreak = 0x0200,
        /// <summary>
        /// This code point must be left at the end of a line unless a newline is present.
        /// </summary>
        LineSeparator = 0x0400,
        /// <summary>
        /// This code point must take the next code point with it.
        /// </summary>
        KeepWithNext = 0x0800,
        /// <summary>
        /// This code point is Arabic.
        /// </summary>
        Arabic = 0x1000,
        /// <summary>
        /// This code point is whitespace that is not rendered.
        /// </summary>
        HiddenWhitespace = 0x2000,
        /// <summary>
        /// This code point has ambiguous width.
        /// </summary>
        AmbiguousWidth = 0x0000,
        /// <summary>
        /// This code point has narrow width.
        /// </summary>
        Narrow = 0x4000,
        /// <summary>
        /// This code point has wide width.
        /// </summary>
        Wide = 0x8000,
        /// <summary>
        /// This code point has neutral width.
        /// </summary>
        NeutralWidth = 0xC000,
    }
}
