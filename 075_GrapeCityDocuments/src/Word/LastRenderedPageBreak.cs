namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specify a location within a run where a page break occurred after the <see cref="DocumentFormat.OpenXml.Wordprocessing.Document"/> was last rendered.
    /// </summary>
    public class LastRenderedPageBreak : Text
    {
        /// <summary>
        /// An empty-text marker; it has no settable properties, so clones and comparisons need
        /// nothing beyond the base type.
        /// </summary>
        internal LastRenderedPageBreak(Body body)
            : base(body, string.Empty, false)
        {
        }

        /// <inheritdoc/>
        public override string Value
        {
            get { return base.Value; }
            set { throw new IsReadOnlyException(); }
        }

        /// <summary>
        /// Not supported. Split a <see cref="LastRenderedPageBreak"/> is not possible.
        /// </summary>
        public override Text Split(int position)
        {
            throw new ContentNotSplittableException();
        }

        internal override GrapeCity.Documents.Core.ContentKind ContentKind => GrapeCity.Documents.Core.ContentKind.LastRenderedPageBreak;

        internal override ContentObject Split2()
        {
            throw new ContentNotSplittableException();
        }

        internal override ContentObject Clone(Body newParent)
        {
            return new LastRenderedPageBreak(newParent);
        }

        internal override bool MatchesStructure(ContentObject other)
        {
            return base.MatchesStructure(other);
        }

    }
}
