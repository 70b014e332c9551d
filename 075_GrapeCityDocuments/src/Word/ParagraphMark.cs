/*
 * Holds the formatting of a paragraph's mark, can copy it onto a mark for another Paragraph, and
 * carries math and revision data as AdjustValueCollection values.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a paragraph mark.
    /// </summary>
    public class ParagraphMark : FormattedMark
    {
        internal ParagraphMark(Paragraph doc) : base(doc)
        {
        }
        /// <summary>
        /// Copies this mark's formatting into a new mark for newDoc; the AdjustValueCollection
        /// fields are not set on the copy.
        /// </summary>
        internal ParagraphMark Clone(Paragraph newDoc)
        {
            var ret = new ParagraphMark(newDoc);
            CopyFormattingsTo(ret);
            return ret;
        }

        internal AdjustValueCollection OfficeMath
        {
            // Read only from direct formatting under "OfficeMath", giving null when absent.
            get { return GetDirectFormatting<AdjustValueCollection>("OfficeMath", null); }
            set { SetPropertyFormatting(value, "OfficeMath"); }
        }

        // Revision and math elements of the paragraph mark, kept as read.
        internal AdjustValueCollection RunPropertyChange;

        internal AdjustValueCollection Inserted;

        internal AdjustValueCollection MoveFrom;

        internal AdjustValueCollection MoveTo;

        internal AdjustValueCollection Deleted;

        internal AdjustValueCollection ConflictInsertion;

        internal AdjustValueCollection ConflictDeletion;
    }
}
