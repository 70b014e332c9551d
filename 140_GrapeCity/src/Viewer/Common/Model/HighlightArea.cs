/*
 * Marks one rectangle to highlight and tags it as a selection, a search hit or a selection frame.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public struct HighlightArea
    {
        public readonly Rect Bounds;
        public readonly Type AreaType;

        internal HighlightArea(Rect bounds, Type areaType)
        {
            this.Bounds = bounds;
            this.AreaType = areaType;
        }

        public enum Type
        {
            Selection,
            Search,
            SelectionFrame,
        }
    }
}
