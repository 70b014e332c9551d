/*
 * Sealed drawing device adding no behavior; its constructor only forwards direction and bounds to
 * the base.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
    internal sealed class EmptyDrawingDevice : DrawingDeviceBase
    {
        public EmptyDrawingDevice(Direction direction, RectangleF bounds)
            : base(direction, bounds)
        {
        }
    }
}
