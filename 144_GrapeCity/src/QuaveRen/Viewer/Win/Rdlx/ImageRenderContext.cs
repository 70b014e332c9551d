/*
 * Supplies the render context that LayoutAreaImageItem hands to an item's graphics renderer: it
 * exposes the caller's drawing canvas, which the renderer draws onto, and an ImageTargetDevice as
 * its target device.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal class ImageRenderContext : IGraphicsRenderContext
	{
		private readonly IDrawingCanvas _canvas;
		private readonly ITargetDevice _device;
		public ImageRenderContext(IDrawingCanvas canvas)
		{
			_canvas = canvas;
			// Each context builds its own device, while the canvas comes from the caller, one per
			// rendered bitmap.
			_device = new ImageTargetDevice();
		}

		public ITargetDevice TargetDevice
		{
			get { return _device; }
		}
		public IDrawingCanvas Canvas
		{
			get { return _canvas; }
		}

		public void RenderReportItem(IReportItem item)
		{
			throw new NotImplementedException();
		}
		public void RenderReportItem(ILayoutArea area)
		{
			throw new NotImplementedException();
		}
	}

	internal class ImageTargetDevice : ITargetDevice
	{
		public DeviceCapabilities this[Features feature]
		{
			get { throw new NotImplementedException(); }
		}
	}
}
