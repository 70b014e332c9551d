/*
 * Supplies the base rotation matrix and RotateRectangle without any drawing members.
 */
using System.Drawing;
using BarEngine;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	internal sealed class EmptyDrawingDevice : DrawingDeviceBase
	{
		public EmptyDrawingDevice(Direction direction, RectangleF bounds) : base(direction, bounds)
		{
		}
	}
}
