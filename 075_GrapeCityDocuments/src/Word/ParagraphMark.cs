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
        internal ParagraphMark Clone(Paragraph newDoc)
        {
            // The new mark is bound to newDoc before the formatting is copied into it.
            var ret = new ParagraphMark(newDoc);
            CopyFormattingsTo(ret);
            return ret;
        }

        internal AdjustValueCollection OfficeMath
        {
            // Only the direct value is read; null means the mark has no OfficeMath data of its
            // own.
            get { return GetDirectFormatting<AdjustValueCollection>("OfficeMath", null); }
            set { SetPropertyFormatting(value, "OfficeMath"); }
        }

        internal AdjustValueCollection _rPrChange_;

        internal AdjustValueCollection _ins_;

        internal AdjustValueCollection _moveFrom_;

        /// <summary>
        /// This field hides the base HasAnyFormatting member, so inside this class that name refers
        /// to this collection and not the inherited member.
        /// </summary>
        internal new AdjustValueCollection HasAnyFormatting;

        internal AdjustValueCollection _del_;

        internal AdjustValueCollection _moveFromRangeStart_;

        internal AdjustValueCollection _moveToRangeStart_;
    }
}
