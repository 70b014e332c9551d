/*
 * Matches visible segments. For AddressBoxRegionInfoSegment it also requires ReadOnly to be false,
 * and any value that isn't an ISegment never matches.
 */
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Text
{
    internal class EditableSelector : ISelector
    {
        public bool Select(object value)
        {
            if (!(value is ISegment segment))
            {
                return false;
            }

            return segment is AddressBoxRegionInfoSegment info
                ? segment.Visible && !info.ReadOnly
                : segment.Visible;
        }
    }
}
