/*
 * Draws shapes and text for the device onto an IDrawingCanvas. The constructor pushes canvas state
 * and combines the device Transform with the canvas transform. Rectangles are collected into one
 * path and painted only in Dispose. Polygons, ellipses and strings are drawn at once. Dispose then
 * restores canvas state and releases the brush.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;


namespace GrapeCity.QuaveRen.Rendering
{
	internal sealed class DrawingCanvasDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer
	{
		private readonly IDrawingCanvas _canvas;
		private readonly ITextMetricsProvider _metricsProvider;
		private readonly FontInfo _fontInfo;
		private readonly Color _color;
		private BrushEx _brush;
		private PathEx _path;
		private StateUpdater _updater;

		public DrawingCanvasDrawingDevice(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, FontInfo fontInfo, Color color, Direction direction, RectangleF bounds) : base(direction, bounds)
		{
			_canvas = canvas;
			_metricsProvider = metricsProvider;
			_fontInfo = fontInfo;
			_color = color;
			_brush = canvas.CreateSolidBrush(color);
			// Canvas state is pushed here, so every later draw call, including the deferred path
			// fill, uses the combined transform until Dispose pops it.
			_updater = new StateUpdater(_canvas, Transform);
			// Winding fill keeps overlapping or touching rectangles filled as a union instead of
			// letting overlaps cancel out.
			_path = new PathEx {FillMode = FillModeEx.Winding};
		}

		public SizeF MeasureString(string text)
		{
			if (_fontInfo == null)
				return SizeF.Empty;
				
			var metrics = _metricsProvider.MeasureString(_fontInfo, text, new StringFormatEx()
			{
				WrapMode = WrapMode.NoWrap,
				NoClip = true
			}, float.MaxValue, float.MaxValue);

			// Height is padded by 10% and both sides are rounded up, e.g. 20.2 by 10 becomes 21 by
			// 11.
			return new SizeF((float)Math.Ceiling(metrics.Width), (float)Math.Ceiling(metrics.Height * 1.1f));
		}

		public void FillRectangle(RectangleF bounds)
		{
			// Only adds to the path. Nothing is painted until Dispose.
			_path.AddRectangle(bounds);
			_path.CloseFigure();
		}

		public void FillPolygon(PointF[] bounds)
		{
			var points = new PointF[bounds.Length];
			for(int i = 0; i < bounds.Length; i++)
			{
				var point = bounds[i];
				points[i] = new PointF(point.X, point.Y);
			}
			_canvas.FillPolygon(_brush, points);
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
			using (var pen = _canvas.CreatePen(_color, width))
			{
				_canvas.DrawEllipse(pen, new RectangleF(center.X - rx, center.Y - ry, rx * 2, ry * 2));
			}
		}

		public void DrawString(string text, RectangleF bounds)
		{
			if (string.IsNullOrEmpty(text))
				return;

			var rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			var sf = new StringFormatEx
			{
				WrapMode = WrapMode.NoWrap,
				NoClip = true
			};
			_canvas.DrawString(text, _fontInfo, _brush, rect, sf);
		}

		public override void Dispose()
		{
			// Fills with a null pen before the state is popped, so the batched rectangles still
			// get the device transform.
			_canvas.DrawAndFillPath(null, _brush, _path);

			if (_updater != null)
			{
				_updater.Dispose();
				_updater = null;
			}
			if (_brush != null)
			{
				_brush.Dispose();
				_brush = null;
			}
			base.Dispose();
		}

		private sealed class StateUpdater : IDisposable
		{
			private readonly IDrawingCanvas _canvas;

			public StateUpdater(IDrawingCanvas canvas, System.Numerics.Matrix3x2 transform)
			{
				_canvas = canvas;
				_canvas.PushState();
				// With System.Numerics row-vector order, the device transform applies first and
				// then the existing canvas transform.
				_canvas.Transform = transform * _canvas.Transform;
			}

			public void Dispose()
			{
				_canvas.PopState();
			}
		}
	}
}
