/*
 * Edits a line-shaped cross-section control whose geometry is just its Start and End points, which
 * may lie in different sections. The start handle or HitTop moves only Start, the end handle or
 * HitBottom moves only End, and a move shifts both points. Each written point is clamped to
 * non-negative coordinates and stored through UpdateProperty. AdjustNewBounds and
 * EffectiveBoundsWithinSection describe the line as a zero-width rectangle at a single X.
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
    /// <summary>
    /// Description of CrossSectionLineControlItem.
    /// </summary>
    internal class CrossSectionLineControlItem : CrossSectionControlItem
    {
        public CrossSectionLineControlItem(DesignSurfaceView designSurfaceView, ISectionItem sectionItem, CrossSectionControl crossSectionControl) : 
            base(designSurfaceView, sectionItem, crossSectionControl)
        {
        }

        public override void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta)
        {
            // Both shifted points are computed up front, even when a handle uses only one of them.
            // Example: Start (3,5) shifted by (-5,1) becomes (0,6). Handles not listed below
            // change nothing.
            var start = new PointF(Math.Max(Control.Start.X + delta.Width, 0), Math.Max(Control.Start.Y + delta.Height, 0));
            var end = new PointF(Math.Max(Control.End.X + delta.Width, 0), Math.Max(Control.End.Y + delta.Height, 0));
            switch (hitTestPoints)
            {
                case HitTestPoints.HitTop:
                case HitTestPoints.HitPointStart:
                    UpdateProperty<PointF>(Control, "Start", (_) => start);
                    break;
                case HitTestPoints.HitBottom:
                case HitTestPoints.HitPointEnd:
                    UpdateProperty<PointF>(Control, "End", (_) => end);
                    break;
                case HitTestPoints.HitMove:
                    UpdateProperty<PointF>(Control, "Start", (_) => start);
                    UpdateProperty<PointF>(Control, "End", (_) => end);
                    break;
            }
        }

        /// <summary>
        /// Effective bounds within section
        /// </summary>
        public override RectangleF EffectiveBoundsWithinSection
        {
            get
            {
                // A zero-size rectangle placed at Start in the starting section, at End in the
                // ending section, and at (Start.X, 0) in any other section.
                var effectiveBoundWithinSectionLine = RectangleF.FromLTRB(Control.Start.X, 0, Control.Start.X, 0);
                if (CurrentSurface == StartingSurface)
                {
                    effectiveBoundWithinSectionLine.Location = Control.Start;
                }
                else if(CurrentSurface == EndingSurface)
                {
                    effectiveBoundWithinSectionLine.Location = Control.End;
                }
                return effectiveBoundWithinSectionLine;
            }
        }

        /// <summary>
        /// Preview bounds use the current left edge as both left and right, so the result has zero
        /// width. Only HitMove shifts it horizontally, and unlisted handles return the current top
        /// and bottom unchanged.
        /// </summary>
        public override RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
        {
            var value = Bounds;
            var left = value.Left;
            var top = value.Top;
            var bottom = value.Bottom;
            switch (hitTestPoints)
            {
                case HitTestPoints.HitMove:
                    left += delta.Width;
                    top += delta.Height;
                    bottom += delta.Height;
                    break;
                case HitTestPoints.HitTop:
                case HitTestPoints.HitPointStart:
                    top += delta.Height;
                    break;
                case HitTestPoints.HitBottom:
                case HitTestPoints.HitPointEnd:
                    bottom += delta.Height;
                    break;
            }
            return RectangleF.FromLTRB(left, top, left, bottom);
        }

        /// <summary>
        /// Start-side handles and a move are anchored at Start, and end-side handles at End. Any
        /// other handle, including the corner handles, throws InvalidEnumArgumentException.
        /// </summary>
        public override PointF GetMovingPoint(HitTestPoints hitTestPoints)
        {
            switch (hitTestPoints)
            {
                case HitTestPoints.HitTop:
                case HitTestPoints.HitMove:
                case HitTestPoints.HitPointStart:
                    return Start;
                case HitTestPoints.HitBottom:
                case HitTestPoints.HitPointEnd:
                    return End;
                default:
                    throw new InvalidEnumArgumentException("hitTestPoints");
            }
        }
    }
}
