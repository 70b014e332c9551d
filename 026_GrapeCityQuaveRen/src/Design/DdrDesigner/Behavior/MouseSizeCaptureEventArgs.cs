/*
 * Immutable event arguments that pair a SizeMoveCapabilities value with a Point. Both are fixed at
 * construction and exposed through read-only properties without validation.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	internal sealed class MouseSizeCaptureEventArgs : EventArgs
	{
		private readonly SizeMoveCapabilities capabilities;
		private readonly Point point;

		public MouseSizeCaptureEventArgs(SizeMoveCapabilities capabilities, Point point)
		{
			this.capabilities = capabilities;
			this.point = point;
		}

		public SizeMoveCapabilities Capabilities { get { return capabilities; } }

		public Point Point { get { return point; } }
	}
}
