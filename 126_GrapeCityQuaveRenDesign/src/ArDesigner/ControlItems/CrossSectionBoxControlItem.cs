/*
 * Resizes and moves a box-shaped cross-section control and reports its hit points. The box
 * geometry is stored as two points, with Start giving the top edge and End giving the bottom edge,
 * and the two points may lie in different sections. UpdateBounds edits the box edges for the
 * dragged handle, then writes both points back through UpdateProperty, clamped to non-negative
 * coordinates. EffectiveBoundsWithinSection and GetMovingPoint use the starting, ending and
 * current surfaces from the base class to place the box relative to the section being shown.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#endregion

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
    internal sealed class CrossSectionBoxControlItem : CrossSectionControlItem
    {
        public CrossSectionBoxControlItem(DesignSurfaceView designSurfaceView, ISectionItem sectionItem, CrossSectionControl crossSectionControl)
            : base(designSurfaceView, sectionItem, crossSectionControl)
        {
        }

        public override void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
        {
            // Left and right are the smaller and larger X, so the box is edited in normalised form
            // even when Start.X exceeds End.X. Top and bottom are not swapped, because Start is
            // treated as the upper point.
            var left = Math.Min(Control.Start.X, Control.End.X);
            var right = Math.Max(Control.Start.X, Control.End.X);
            var top = Control.Start.Y;
            var bottom = Control.End.Y;

            switch (hitTestPoints)
            {
                case HitTestPoints.HitUpperLeft:
                    left += delta.Width;
                    top += delta.Height;
                    break;
                case HitTestPoints.HitTop:
                    top += delta.Height;
                    break;
                case HitTestPoints.HitUpperRight:
                    right += delta.Width;
                    top += delta.Height;
                    break;
                case HitTestPoints.HitRight:
                    right += delta.Width;
                    break;
                case HitTestPoints.HitLowerRight:
                    bottom += delta.Height;
                    right += delta.Width;
                    break;
                case HitTestPoints.HitBottom:
                    bottom += delta.Height;
                    break;
                case HitTestPoints.HitLowerLeft:
                    bottom += delta.Height;
                    left += delta.Width;
                    break;
                case HitTestPoints.HitLeft:
                    left += delta.Width;
                    break;
                // A move shifts all four edges by the same delta.
                case HitTestPoints.HitMove:
                    left += delta.Width;
                    right += delta.Width;
                    top += delta.Height;
                    bottom += delta.Height;
                    break;
            }
            // Each coordinate is clamped at 0 rather than allowed to go negative. Example: Start
            // (4,10) and End (20,30) with HitMove and delta (-6,2) become (0,12) and (14,32), so
            // the box narrows from 16 to 14.
            var start = new PointF(Math.Max(left, 0), Math.Max(top, 0));
            var end = new PointF(Math.Max(right, 0), Math.Max(bottom, 0));
            // Start and End are written as two separate property changes, with Start written
            // first.
            UpdateProperty<PointF>(Control, "Start", (_) => start);
            UpdateProperty<PointF>(Control, "End", (_) => end);
        }

        /// <summary>
        /// Effective bounds within section
        /// </summary>
        public override RectangleF EffectiveBoundsWithinSection
        {
            get
            {
                // Builds a zero-height rectangle spanning Start.X to End.X. In the starting
                // section it is placed at Start, in the ending section at End.Y, and in any other
                // section it stays at Y 0.
                var effectiveBoundWithinSectionBox = RectangleF.FromLTRB(Control.Start.X, 0, Control.End.X, 0);
                if (CurrentSurface == StartingSurface)
                {
                    effectiveBoundWithinSectionBox.Location = Control.Start;
                }
                else if (CurrentSurface == EndingSurface)
                {
                    effectiveBoundWithinSectionBox.Location = new PointF(effectiveBoundWithinSectionBox.Left, Control.End.Y);
                }

                return effectiveBoundWithinSectionBox;
            }
        }

        public override PointF GetMovingPoint(HitTestPoints hitTestPoints)
        {
            // Begins at Start, then takes End.X for right-side handles and End.Y for bottom
            // handles; lower-right returns End itself. Any unlisted handle throws
            // InvalidEnumArgumentException.
            var movingPoint = Start;
            switch (hitTestPoints)
            {
                case HitTestPoints.HitUpperLeft:
                    break;
                case HitTestPoints.HitTop:
                    break;
                case HitTestPoints.HitUpperRight:
                case HitTestPoints.HitRight:
                    movingPoint.X = End.X;
                    break;
                case HitTestPoints.HitLowerRight:
                    movingPoint = End;
                    break;
                case HitTestPoints.HitLowerLeft:
                case HitTestPoints.HitBottom:
                    movingPoint.Y = End.Y;
                    break;
                case HitTestPoints.HitLeft:
                case HitTestPoints.HitMove:
                    break;
                default:
                    throw new InvalidEnumArgumentException("hitTestPoints");
            }
            return movingPoint;
        }
    }
}
