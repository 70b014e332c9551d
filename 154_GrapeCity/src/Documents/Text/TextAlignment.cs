namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies text alignment.
    /// </summary>
    /// <seealso cref="ITextLayoutManager.LineBreakingRules"/>
    public enum TextAlignment
    {
        /// <summary>
        /// Specifies that a line of text proceeds from left to right;
        /// lines are aligned on the left side of the layout box.
        /// </summary>
        Leading,

        /// <summary>
        /// Specifies that a line of text proceeds from left to right;
        /// lines are aligned on the right side of the layout box.
        /// </summary>
        Trailing,

        /// <summary>
        /// Specifies that lines of text are centered between the layout box's side margins. 
        /// Line's alignment against the text box's side margins is unaffected by <see cref="ITextLayoutLine.TextDirection"/>.
        /// </summary>
        Center,

        /// <summary>
        /// Specifies that lines of text are aligned on both the left and right sides of the layout box,
        /// unless the layout box's <see cref="ITextLayoutLine.TextDirection"/> property is set to <see cref="TextDirection.RightToLeft"/>. 
        /// </summary>
        /// <remarks>
        /// <para>
        /// In this condition, the lines are aligned against the trailing edge of the layout box.
        /// </para>
        /// <para>
        /// The partial line of a paragraph alignment behavior depends on the <see cref="ITextLayoutLine.TextDirection"/> property.
        /// </para>
        /// <para>
        /// If <see cref="ITextLayoutLine.TextDirection"/> is <see cref="TextDirection.LeftToRight"/>
        /// (for example, English), the partial line is aligned against the left edge. 
        /// Extra space is distributed between the words on that line.
        /// </para>
        /// <para>
        /// If TextDirection is <see cref="TextDirection.RightToLeft"/> (for example, Arabic, Hebrew), 
        /// the partial line is aligned against the right edge with extra space added at the beginning.
        /// </para>
        /// </remarks>
        Justified,

        /// <summary>
        /// Specifies that lines of text are distributed across the width of the layout box.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Begins on the side of the layout box that begins the line of text (determined by <see cref="ITextLayoutLine.TextDirection"/> and completes on the opposite side of the layout box.
        /// It adds whitespace between words and between characters in each word.
        /// </para>
        /// <para>
        /// Fits text to the layout box. It is similar to justify, but it fills any leftover space between lines of text. 
        /// If text doesn't fit the layout box, the default behavior is to clip the text at the right edge.
        /// </para>
        /// <para>
        /// A line of text is defined as a set of glyphs including all white space characters (<see cref="ITextLayoutLine.WhitespaceLength"/>). 
        /// </para>
        /// </remarks>
        Distributed,
    }
}
