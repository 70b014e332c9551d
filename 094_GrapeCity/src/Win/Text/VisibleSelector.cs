/*
 * Matches any ISegment whose Visible is true; everything else, null included, fails.
 */
namespace GrapeCity.Win.Text
{
    internal class VisibleSelector : ISelector
    {
        public bool Select(object value)
        {
            return value is ISegment segment
                ? segment.Visible
                : false;
        }
    }
}
