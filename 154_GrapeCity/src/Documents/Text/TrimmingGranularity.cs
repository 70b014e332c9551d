using System;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the granularity of text trimming.
    /// </summary>
    /// <seealso cref="ITextLayoutManager.TextTrimming"/>
    /// <seealso cref="ITextLayoutManager.TextTrimming"/>
    [Flags]
    public enum TrimmingGranularity
    {
        /// <summary>
        /// No text trimming occurs. Text flows beyond the layout width.
        /// </summary>
        None = 0,

        /// <summary>
        /// Text is trimmed to the nearest character.
        /// DirectWrite calculates the ellipsis mark's width, and finds out how many characters fit
        /// within the layout width together with the ellipsis mark.
        /// Once DirectWrite has found the largest number of characters that fit with the ellipsis mark,
        /// ellipsis mark in the specified trimming sign are placed afterwards.
        /// </summary>
        /// <remarks>
        /// If the text has a paragraph break, trimming occurs at the paragraph break (character trimming works on a per-paragraph basis).
        /// A paragraph break is a Unicode representation, whereby one or more Unicode-newline characters are used to give instructions to
        /// terminate the current paragraph and to create a new paragraph.
        /// If there is not enough room for even a single character with an ellipsis mark, overflow occurs.
        /// </remarks>
        Character = 1 << 0,

        /// <summary>
        /// Text is trimmed to the nearest word.
        /// </summary>
        /// <remarks>
        /// Word trimming finds the largest number of words that fit within the layout width, including the ellipsis mark in the text format's trimming sign.
        /// The ellipsis mark is placed immediately after the last fitted word before any word wrapping occurred (wrapping disregarded).
        /// If the first word and ellipsis mark do not fit within the layout width, character trimming occurs.
        /// </remarks>
        Word = 1 << 1,
    }
}
