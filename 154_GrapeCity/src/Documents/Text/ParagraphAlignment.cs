namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies line paragraph alignment.
    /// </summary>
    /// <seealso cref="ITextLayoutManager.LineBreakingRules"/>
    public enum ParagraphAlignment
    {
        /// <summary>
        /// Specifies that the text is aligned toward the beginning of the layout box.
        /// Text proceeds down the layout box from the top when <see cref="ITextLayoutLine.TextDirection"/> is <see cref="TextDirection.LeftToRight"/> 
        /// and up from the bottom when <see cref="ITextLayoutLine.TextDirection"/> is <see cref="TextDirection.RightToLeft"/>.
        /// </summary>
        Near,
        /// <summary>
        /// Specifies that the text is aligned toward the end of the layout box.
        /// Text proceeds down the layout box from the top when <see cref="ITextLayoutLine.TextDirection"/> is <see cref="TextDirection.RightToLeft"/> 
        /// and up from the bottom when <see cref="ITextLayoutLine.TextDirection"/> is <see cref="TextDirection.LeftToRight"/>.
        /// </summary>
        Far,
        /// <summary>
        /// Specifies that the text is centered vertically within the layout box.
        /// </summary>
        Center,
        /// <summary>
        /// Specifies that the text lines are justified with respect to both the top and the bottom of the layout box.
        /// The behavior of this property matches the behavior of <see cref="TextAlignment.Justified"/> when the
        /// <see cref="ITextLayoutLine.TextDirection"/> is <see cref="TextDirection.LeftToRight"/>.
        /// </summary>
        Justified,

        /// <summary>
        /// Specifies that lines of texts in the layout are distributed across the height of the layout box.
        /// </summary>
        /// <remarks>
        /// <see cref="Distributed"/> fits text to the layout box height. 
        /// If the top, bottom, or middle of a line of text would exceed the top or bottom of the layout box, the paragraph is fit into the layout box by distributing the lines.
        /// <para>
        /// A line of text is defined as a set of glyphs including all white space characters (<see cref="ITextFormat.FontCharacteristics"/>).
        /// </para>
        /// <para>
        /// Starts at the top of the layout box and completes at the bottom of the layout box. 
        /// <see cref="Distributed"/> adds whitespace between each line.
        /// Each line of text proceeds from top of the layout box to the bottom by default. 
        /// If <see cref="ITextLayoutLine.FlowDirection"/> is <see cref="FlowDirection.BottomToTop"/>, each line proceeds from the bottom of the paragraph to the top.
        /// The spacing between each line varies even if line heights vary.
        /// If text does not fit in the layout box, the default behavior is to clip the text at the bottom edge of the layout box.
        /// </para>
        /// </remarks>
        Distributed,

    }
}
