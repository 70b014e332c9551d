/*
 * Snaps a single control's moving point to a grid. The step is 1/stepCount inch, or, for metric
 * units, that value divided by Globals.CmToInch. BeginMove records the first view's control item
 * and the hit-test point. MoveControls then rounds the target point on the allowed axes and
 * returns the corrected delta. MoveByStep builds on MoveControls to reach the next grid line, and
 * EndMove clears the recorded state.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using System.Drawing;
using DataDynamics.Globalization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    /// <summary>
    /// Implements pinning controls to a grid
    /// </summary>
    internal sealed class GridSurface : IDesignSurface
    {
        //
        // fields 
        // 
        private IControlItem _movingControl;
        private HitTestPoints _hitTestPoints;
        private readonly float _stepX;
        private readonly float _stepY;

        public GridSurface(MeasurementUnits units, int stepsX, int stepsY)
        {
            // Example: stepsX 1000 with inch units gives a step of 0.001. CommonSurfaceConstraints
            // builds its inner grid with this value.
            _stepX = CalculateGridStep(units, stepsX);
            _stepY = CalculateGridStep(units, stepsY);
        }

        public static IDesignSurface FromGlobalSettings()
        {
            return new GridSurface(Globals.DesignUnits, Globals.GridX, Globals.GridY);
        }

        public void BeginMove(System.Collections.Generic.IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
        {
            if (controlViews == null) throw new ArgumentNullException(nameof(controlViews));
            // An empty list is rejected because the code reads controlViews[0]; any views after it
            // are ignored.
            if (controlViews.Count == 0) throw new ArgumentException("Expected at least one control", nameof(controlViews));
            // HitNull and undefined values are rejected because GetMovingPoint needs a real hit
            // point to pick which point of the control moves.
            if (!Enum.IsDefined(typeof(HitTestPoints), hitTestPoints) || hitTestPoints == HitTestPoints.HitNull)
                throw new InvalidEnumArgumentException(nameof(hitTestPoints));

            //At the moment we assume that a drag cannot involve more then one control item ;)
            _movingControl = controlViews[0].ControlItem;
            _hitTestPoints = hitTestPoints;
        }

        public void EndMove()
        {
            // EndMove needs a prior BeginMove, so a second EndMove in a row throws.
            if (_movingControl == null)
                throw new InvalidOperationException("EndMove call without prior BeginMove");

            _movingControl = null;
            _hitTestPoints = HitTestPoints.HitNull;
        }

        public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
        {
            if (_movingControl == null)
                throw new InvalidOperationException("No beginMove call was made");

            // With NoSnap the requested delta passes through unchanged.
            if ((options & MoveControlsOptions.NoSnap) != 0)
                return delta;

            PointF pt = _movingControl.GetMovingPoint(_hitTestPoints);
            PointF ptTarget = pt + delta;
            PointF ptResult = ptTarget;
            bool snapX = true;
            bool snapY = true;
            // Dragging a top or bottom edge leaves X unrounded, and dragging a left or right edge
            // leaves Y unrounded. Every other hit point snaps both axes.
            if (_hitTestPoints == HitTestPoints.HitTop || _hitTestPoints == HitTestPoints.HitBottom)
                snapX = false;
            else if (_hitTestPoints == HitTestPoints.HitRight || _hitTestPoints == HitTestPoints.HitLeft)
                snapY = false;

            // Example: step 0.1, point X 0.23, delta 0.05. The target 0.28 rounds to 0.3, so the
            // returned width is 0.07. Math.Round rounds exact midpoints to even.
            if (snapX)
                ptResult.X = (float)Math.Round((double)(ptTarget.X / _stepX)) * _stepX;

            if (snapY)
                ptResult.Y = (float)Math.Round((double)(ptTarget.Y / _stepY)) * _stepY;

            // The result is a delta measured from the original moving point, not an absolute
            // position.
            return new SizeF(ptResult) - new SizeF(pt);
        }

        public SizeF MoveByStep(SizeF direction, MoveControlsOptions options)
        {
            // Only the sign of each axis is kept, so each component becomes -1, 0 or 1.
            direction = new SizeF(Math.Sign(direction.Width), Math.Sign(direction.Height));

            // Without snapping, the step is one pixel in design units along each nonzero axis.
            SizeF result = NullSurface.PixelStep;
            result.Width *= direction.Width;
            result.Height *= direction.Height;

            if ((options & MoveControlsOptions.NoSnap) == 0)
            {
                // Enable snapping if appropriate - with care of moving correctly if pixel-step
                // is greater than grid step.
                result = MoveControls(new SizeF(_stepX * direction.Width, _stepY * direction.Height), MoveControlsOptions.None);
                // Snapping a full step can undershoot or overshoot. Example: X 0.29, step 0.1,
                // moving right gives target 0.39, which rounds to 0.4 for a delta of 0.11. That is
                // more than one step, so 0.1 is taken off, leaving 0.01 and landing on 0.3. A zero
                // or backward delta gets one step added instead.
                if (Math.Sign(result.Width) != direction.Width)
                    result.Width += direction.Width * _stepX;
                else if (Math.Abs(result.Width) > _stepX + 0.001f)
                    result.Width -= _stepX * direction.Width;

                if (Math.Sign(result.Height) != direction.Height)
                    result.Height += direction.Height * _stepY;
                else if (Math.Abs(result.Height) > _stepY + 0.001f)
                    result.Height -= _stepY * direction.Height;

                // Axes with no direction are zeroed, because rounding in MoveControls can shift
                // them.
                if (direction.Width == 0.0f)
                    result.Width = 0.0f;

                if (direction.Height == 0.0f)
                    result.Height = 0.0f;
            }

            return result;
        }

        public void PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
            //nothing to do
        }

        /// <summary>
        /// Grid step - how close controls should sit
        /// </summary>
        private static float CalculateGridStep(MeasurementUnits units, int stepCount)
        {
            // A zero or negative step count is treated as 1, which avoids dividing by zero.
            if (stepCount <= 0) stepCount = 1;

            var result = 1f/stepCount;

            if (units == MeasurementUnits.Metric)
                result /= Globals.CmToInch;

            return result;
        }

        public void Dispose()
        {
            //nothing to do
        }
    }
}
