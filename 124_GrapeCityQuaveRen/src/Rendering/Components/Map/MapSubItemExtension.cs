/*
 * Turns a map sub-item's optional location and size into a rectangle in twips. GetBounds uses
 * IsDocked and HasAutoSize to choose a branch for the position pair and for the size pair. Each
 * pair is resolved either as a percentage of the container or as an absolute length, and GetUnit
 * maps the unit for the absolute case.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using MapUnit = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapUnit;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal static class MapSubItemExtension
    {
        /// <summary>
        /// A null location marks the item as docked, and GetBounds then treats its offset as zero
        /// percent.
        /// </summary>
        public static bool IsDocked(this IMapSubItem item) => item.MapLocation == null;
        public static bool HasAutoSize(this IMapSubItem item) => item.MapSize == null;

        /// <summary>
        /// Location and size are resolved separately, so a docked item can still have an absolute
        /// size.
        /// </summary>
        public static RectangleF GetBounds(this IMapSubItem mapSubItem, RectangleF containerBounds)
        {
            double left = mapSubItem.IsDocked() ? 0 : mapSubItem.MapLocation.Left;
            double top = mapSubItem.IsDocked() ? 0 : mapSubItem.MapLocation.Top;
            double width = mapSubItem.HasAutoSize() ? 0 : mapSubItem.MapSize.Width;
            double height = mapSubItem.HasAutoSize() ? 0 : mapSubItem.MapSize.Height;

            Length l, t;
            if (mapSubItem.IsDocked() || mapSubItem.MapLocation.Unit == MapUnit.Percentage)
            {
                // This is a percentage of the container width: with a width of 1440 and left 25,
                // 1440 * 0.25 = 360 is passed on, while docked items pass 0.
                l = Length.FromTwips((float)(containerBounds.Width * (left / 100)), Length.Unit.Inch);
                t = Length.FromTwips((float)(containerBounds.Height * (top / 100)), Length.Unit.Inch);
            }
            else
            {
                l = new Length(left, GetUnit(mapSubItem.MapLocation.Unit));
                t = new Length(top, GetUnit(mapSubItem.MapLocation.Unit));
            }

            Length w, h;
            if (mapSubItem.HasAutoSize() || mapSubItem.MapSize.Unit == MapUnit.Percentage)
            {
                // Auto-sized items reach this branch with width and height 0, so their size comes
                // out as zero.
                w = Length.FromTwips((float)(containerBounds.Width * (width / 100)), Length.Unit.Inch);
                h = Length.FromTwips((float)(containerBounds.Height * (height / 100)), Length.Unit.Inch);
            }
            else
            {
                w = new Length(width, GetUnit(mapSubItem.MapSize.Unit));
                h = new Length(height, GetUnit(mapSubItem.MapSize.Unit));
            }

            // Each Length is converted to twips so that all four values share one unit.
            return new RectangleF(l.ToTwips(), t.ToTwips(), w.ToTwips(), h.ToTwips());
        }

        /// <summary>
        /// Percentage is handled in GetBounds before this switch is reached, and any unit not
        /// listed here throws.
        /// </summary>
        private static Length.Unit GetUnit(MapUnit unit)
        {
            switch (unit)
            {
                case MapUnit.Inch:
                    return Length.Unit.Inch;
                case MapUnit.Centimeter:
                    return Length.Unit.Cm;
                case MapUnit.Millimeter:
                    return Length.Unit.Mm;
                case MapUnit.Pica:
                    return Length.Unit.Pica;
                case MapUnit.Point:
                    return Length.Unit.Point;
                default:
                    throw new ArgumentException("unit");
            }
        }
    }
}
