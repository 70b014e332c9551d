/*
 * Resolves a map sub-item's location and size into a twip rectangle within its container. A
 * missing location counts as docked and a missing size as auto-sized; both then go through the
 * percentage path with zero values. GetBounds converts position and size independently, and uses
 * GetUnit only for absolute units.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using Length = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal static class MapSubItemExtension
    {
        /// <summary>
        /// The cast to object makes this a plain reference null check that ignores any overloaded
        /// == on the location type.
        /// </summary>
        public static bool IsDocked(this IMapSubItem item) => (object)item.MapLocation == null;

        public static bool HasAutoSize(this IMapSubItem item) => (object)item.MapSize == null;

        public static RectangleFEx GetBounds(this IMapSubItem mapSubItem, RectangleFEx containerBounds)
        {
            // Docked or auto-sized items take 0 here, so the percentage branches below give them a
            // zero offset or zero size.
            double x = mapSubItem.IsDocked() ? 0.0 : mapSubItem.MapLocation.Left;
            double y = mapSubItem.IsDocked() ? 0.0 : mapSubItem.MapLocation.Top;
            double w = mapSubItem.HasAutoSize() ? 0.0 : mapSubItem.MapSize.Width;
            double h = mapSubItem.HasAutoSize() ? 0.0 : mapSubItem.MapSize.Height;

            Length locationLeft, locationTop;
            if (mapSubItem.IsDocked() || mapSubItem.MapLocation.Unit == MapUnit.Percent)
            {
                // The percentage scales the container size, e.g. a width of 2000 at 25 gives 2000
                // * 25 / 100 = 500, which is passed as twips.
                locationLeft = Length.FromTwips((float)(containerBounds.Width * (x / 100)), Length.Unit.Inch);
                locationTop = Length.FromTwips((float)(containerBounds.Height * (y / 100)), Length.Unit.Inch);
            }
            else
            {
                // Absolute values are kept unscaled and only their unit is mapped.
                locationLeft = new Length(x, GetUnit(mapSubItem.MapLocation.Unit));
                locationTop = new Length(y, GetUnit(mapSubItem.MapLocation.Unit));
            }

            Length sizeW, sizeH;
            if (mapSubItem.HasAutoSize() || mapSubItem.MapSize.Unit == MapUnit.Percent)
            {
                sizeW = Length.FromTwips((float)(containerBounds.Width * (w / 100)), Length.Unit.Inch);
                sizeH = Length.FromTwips((float)(containerBounds.Height * (h / 100)), Length.Unit.Inch);
            }
            else
            {
                sizeW = new Length(w, GetUnit(mapSubItem.MapSize.Unit));
                sizeH = new Length(h, GetUnit(mapSubItem.MapSize.Unit));
            }

            return new RectangleFEx(locationLeft.ToTwips(), locationTop.ToTwips(), sizeW.ToTwips(), sizeH.ToTwips());
        }

        private static Length.Unit GetUnit(MapUnit unit)
        {
            switch (unit)
            {
                case MapUnit.Inch:
                    return Length.Unit.Inch;
                case MapUnit.Centimeter:
                    return Length.Unit.Centimeter;
                case MapUnit.Millimeter:
                    return Length.Unit.Millimeter;
                case MapUnit.Pica:
                    return Length.Unit.Pica;
                case MapUnit.Point:
                    return Length.Unit.Point;
                default:
                    // Units with no Length counterpart throw; Percent never reaches here because
                    // GetBounds handles it first.
                    throw new System.ArgumentException("unit");
            }
        }
    }
}
