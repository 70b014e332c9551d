/*
 * Adapts a public ICustomBorderDrawer to the core IDrawBorderHandler, forwarding drawing unchanged
 * and converting the measured BorderSizes into the core BorderSizes type.
 */
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart
{
	internal class CustomBorderDrawBridge : IDrawBorderHandler
	{
		private ICustomBorderDrawer handler;

		private CustomBorderDrawBridge() { }

		public CustomBorderDrawBridge(ICustomBorderDrawer handler)
		{
			this.handler = handler;
		}

		public void DrawBorder(System.Drawing.RectangleF drawSpace, Graphics.Device device)
		{
			handler.DrawBorder(drawSpace, device);
		}

		public Core.BorderSizes MeasureBorder()
		{
			return handler.MeasureBorder().GetCoreBorderSizes();
		}
	}
}
