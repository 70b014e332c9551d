/*
 * Combines snap-line snapping with grid snapping. For each move it chooses whichever correction
 * stays closer to the requested delta. Both inner surfaces receive BeginMove, EndMove and
 * PaintDecoration, with the grid first and then the snap lines.
 */
using System.Drawing;
using System;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    internal sealed class SnapGridLinesSurface : IDesignSurface
    {
        IDesignSurface _snapLinesSurface;
        IDesignSurface _snapGridSurface;

        internal SnapGridLinesSurface(DesignSurfaceView designSurfaceView, float sensitivity)
        {
            this._snapLinesSurface = new SnapLineSurface(designSurfaceView, sensitivity);
            // The grid takes its units and step counts from Globals rather than from the
            // constructor arguments.
            this._snapGridSurface = GridSurface.FromGlobalSettings();
        }

        void IDesignSurface.BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
        {
            this._snapGridSurface.BeginMove(controlViews, hitTestPoints);
            this._snapLinesSurface.BeginMove(controlViews, hitTestPoints);
        }

        void IDesignSurface.EndMove()
        {
            this._snapGridSurface.EndMove();
            this._snapLinesSurface.EndMove();

        }

        void IDesignSurface.PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
            _snapGridSurface.PaintDecoration(delta, options);
            _snapLinesSurface.PaintDecoration(delta, options);
        }

        SizeF IDesignSurface.MoveControls(SizeF delta, MoveControlsOptions options)
        {
            SizeF deltaSnapLinesEval = _snapLinesSurface.MoveControls(delta, options);
            // If the snap lines leave the delta unchanged, the grid result is returned without
            // comparing distances.
            if (deltaSnapLinesEval.Equals(delta))
                return _snapGridSurface.MoveControls(delta, options);
            SizeF diff1 = Diff(delta, deltaSnapLinesEval);
            // d1 is the Euclidean length of the snap-line correction. Example: delta (1,1) becomes
            // (1,1.3) with snap lines, so d1 is 0.3. The grid gives (1.2,0.8), so d2 is about
            // 0.283 and the grid wins. On a tie the grid also wins, because the test is strict.
            double d1 = Math.Sqrt(diff1.Height * diff1.Height + diff1.Width * diff1.Width);
            SizeF deltaSnapGridEval = _snapGridSurface.MoveControls(delta, options);
            // If only the snap lines change the delta, their result wins however far it moves.
            if (deltaSnapGridEval.Equals(delta))
                return deltaSnapLinesEval;
            SizeF diff2 = Diff(delta, deltaSnapGridEval);
            double d2 = Math.Sqrt(diff2.Height * diff2.Height + diff2.Width * diff2.Width);

            return d1 < d2 ? deltaSnapLinesEval : deltaSnapGridEval;
        }

        SizeF IDesignSurface.MoveByStep(SizeF direction, MoveControlsOptions options)
        {
            SizeF deltaSnapLinesEval = _snapLinesSurface.MoveByStep(direction, options);
            double d1 = Math.Sqrt(deltaSnapLinesEval.Height * deltaSnapLinesEval.Height + deltaSnapLinesEval.Width * deltaSnapLinesEval.Width);
            // Here the length of each proposed step is compared, not a correction. A zero-length
            // step counts as infinite, so the shorter nonzero step wins. If both steps are zero,
            // the grid's result is returned.
            d1 = d1 == 0 ? Double.PositiveInfinity : d1;
            SizeF deltaSnapGridEval = _snapGridSurface.MoveByStep(direction, options);
            double d2 = Math.Sqrt(deltaSnapGridEval.Height * deltaSnapGridEval.Height + deltaSnapGridEval.Width * deltaSnapGridEval.Width);
            d2 = d2 == 0 ? Double.PositiveInfinity : d2;

            return d1 < d2 ? deltaSnapLinesEval : deltaSnapGridEval;
        }

        void IDisposable.Dispose()
        {
            _snapGridSurface.Dispose();
            _snapLinesSurface.Dispose();
        }

        private SizeF Diff(SizeF s1, SizeF s2)
        {
            // Only the length of this difference is used, so its sign does not matter.
            return new SizeF(s2.Width - s1.Width, s2.Height - s1.Height);
        }
    }
}
