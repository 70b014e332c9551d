/*
 * Maps the handle or move hit under the pointer to the set of dimension helpers that a
 * ControlLocationGlyph should show. Resize hits add size flags, and each hit names the sides whose
 * distance labels apply. A side is then kept only when the control lies near the matching section
 * edge.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    // A collection of places
    // that show location glyph
    //
    internal static class DecorationHelper
    {
        /// <summary>
        /// Dimensions of size and position to show as labels
        /// </summary>
        public static LocationHelperType GetHelperLinesToShow(
            HitTestPoints hitTestPoints, RectangleF sectionRect, RectangleF controlRect)
        {
            // Size flags and side flags are built separately and combined at the end.
            var locationType = LocationHelperType.None;
            // show size for resize algorithms
            if (hitTestPoints.IsResize())
            {
                // Edge handles show only the dimension they change; any other resize hit, such as
                // a corner, shows Size.
                switch (hitTestPoints)
                {
                    case HitTestPoints.HitTop:
                    case HitTestPoints.HitBottom:
                        locationType |= LocationHelperType.Height;
                        break;
                    case HitTestPoints.HitLeft:
                    case HitTestPoints.HitRight:
                        locationType |= LocationHelperType.Width;
                        break;
                    default:
                        locationType |= LocationHelperType.Size;
                        break;
                }
            }

            // sides to show
            var sides = LocationHelperType.None;
            // The horizontal and vertical sides are chosen independently, so a corner hit such as
            // HitUpperLeft yields Left and Top. A move hit sets Sides here and adds nothing in the
            // second switch.
            switch (hitTestPoints)
            {
                case HitTestPoints.HitLeft:
                case HitTestPoints.HitUpperLeft:
                case HitTestPoints.HitLowerLeft:
                    sides |= LocationHelperType.Left;
                    break;
                case HitTestPoints.HitRight:
                case HitTestPoints.HitUpperRight:
                case HitTestPoints.HitLowerRight:
                    sides |= LocationHelperType.Right;
                    break;
                case HitTestPoints.HitMove:
                    sides |= LocationHelperType.Sides;
                    break;
            }
            switch (hitTestPoints)
            {
                case HitTestPoints.HitTop:
                case HitTestPoints.HitUpperLeft:
                case HitTestPoints.HitUpperRight:
                    sides |= LocationHelperType.Top;
                    break;
                case HitTestPoints.HitBottom:
                case HitTestPoints.HitLowerLeft:
                case HitTestPoints.HitLowerRight:
                    sides |= LocationHelperType.Bottom;
                    break;
            }

            // do not show close labels
            var closeWidth = Math.Max(sectionRect.Width / 4, 2f);
            var closeHeight = Math.Max(sectionRect.Height / 4, 2f);
            if ((sides & LocationHelperType.Left) != 0 && controlRect.Left > sectionRect.Left + closeWidth)
                sides &= ~LocationHelperType.Left;
            if ((sides & LocationHelperType.Top) != 0 && controlRect.Top > sectionRect.Top + closeHeight)
                sides &= ~LocationHelperType.Top;
            if ((sides & LocationHelperType.Right) != 0 && controlRect.Right < sectionRect.Right - closeWidth)
                sides &= ~LocationHelperType.Right;
            if ((sides & LocationHelperType.Bottom) != 0 && controlRect.Bottom < sectionRect.Bottom - closeHeight)
                sides &= ~LocationHelperType.Bottom;

            return locationType | sides;
        }
    }
}
