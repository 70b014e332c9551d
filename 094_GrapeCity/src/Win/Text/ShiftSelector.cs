/*
 * Matches visible segments but rejects zero-length LiteralSegment and DecimalSeparatorSegment
 * instances even when visible; values that aren't ISegment never match.
 */
namespace GrapeCity.Win.Text
{
    internal class ShiftSelector : ISelector
    {
        public bool Select(object value)
        {
            if (!(value is ISegment segment))
            {
                return false;
            }

            if (segment is LiteralSegment literal && literal.Length == 0)
            {
                return false;
            }

            if (segment is DecimalSeparatorSegment literalSep && literalSep.Length == 0)
            {
                return false;
            }

            return segment.Visible;
        }
    }
}
