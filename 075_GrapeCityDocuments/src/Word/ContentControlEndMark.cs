namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the end of a content control.
    /// </summary>
    /// <seealso cref="GrapeCity.Documents.Word.SectionBreak" />
    /// <seealso cref="ContentControl" />
    public class ContentControlEndMark : FormattedMark
    {
        /// <summary>
        /// The mark is bound to the content control it ends.
        /// </summary>
        internal ContentControlEndMark(ContentControl parentCc) : base(parentCc)
        {
        }
               
        internal ContentControlEndMark Create(ContentControl parentCc)
        {
            var p = new ContentControlEndMark(parentCc);
            // The new mark takes this mark's formatting, so the copy starts out formatted the same
            // way.
            CopyFormattingsTo(p);
            return p;
        }
    }
}
