/*
 * Declares a check on whether a segment can break, and a search for a break position forward or
 * backward from an index.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface ITextBreaker
    {
        bool CanBreak(ITextSegment segment, bool forced);
        int FindBreakablePosition(ITextSegment segment, int position, bool forward, bool forced);
    }
}
