/*
 * Records a link between a point in one path of a Polygon and a point in another, storing both
 * path indexes, both point indexes and the straight-line distance between the two points. All
 * values are fixed at construction.
 */
using GrapeCity.Viewer.Common;
namespace TelveVan.Geometry
{
    internal class Bridge
    {
        public int OwnerFrom
        {
            get;
            private set;
        }
        public int OwnerTo
        {
            get;
            private set;
        }
        public int IndexFrom
        {
            get;
            private set;
        }
        public int IndexTo
        {
            get;
            private set;
        }

        public float Length
        {
            get;
            private set;
        }

        public Bridge(int pointIndexFrom, int pointIndexTo, int ownerFrom, int ownerTo, Polygon p)
        {
            // The distance is computed once here, so later changes to the polygon's points are not
            // seen in Length.
            this.Length = (p.GetPath(ownerTo).GetPoint(pointIndexTo) - p.GetPath(ownerFrom).GetPoint(pointIndexFrom)).Length();
            this.OwnerFrom = ownerFrom;
            this.OwnerTo = ownerTo;
            this.IndexFrom = pointIndexFrom;
            this.IndexTo = pointIndexTo;
        }
    }
}
