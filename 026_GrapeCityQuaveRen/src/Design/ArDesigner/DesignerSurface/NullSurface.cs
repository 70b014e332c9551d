using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using DataDynamics.Globalization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    /// <summary>
    /// Implements surface with no restrictions at all. <br/>
    /// Moving by step moves by a single pixel in the current design units.
    /// </summary>
    internal sealed class NullSurface : IDesignSurface
    {
        public static readonly IDesignSurface Instance = new NullSurface();

        private NullSurface()
        {
        }

        public static SizeF PixelStep
        {
            get
            {
                // One screen pixel expressed in design units, using the current DPI and unit
                // scale.
                float scale = (Globals.DesignUnits == MeasurementUnits.Metric ? Globals.CmToInch : 1f);
                return new SizeF(1f/(Globals.dpiX*scale), 1f/(Globals.dpiY*scale));
            }
        }

        /// <summary>
        /// Indicates that next <see cref="MoveControls"/> calls will refer to those controls with <paramref name="hitTestPoints"/>
        /// </summary>
        public void BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
        {
        }

        public void EndMove()
        {
        }

        public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
        {
            return delta;
        }

        public SizeF MoveByStep(SizeF direction, MoveControlsOptions options)
        {
            var delta = PixelStep;
            // The direction is reduced to its sign, so its size does not matter; a zero axis does
            // not move.
            delta.Width = delta.Width*(direction.Width > 0 ? 1 : direction.Width < 0 ? -1 : 0);
            delta.Height = delta.Height*(direction.Height > 0 ? 1 : direction.Height < 0 ? -1 : 0);
            return delta;
        }

        public void PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
        }

        public void Dispose()
        {
        }
    }
}
