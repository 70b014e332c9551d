/*
 * Measures text for chart layout without drawing, and passes every projection, region and
 * transform member through to an internal Device2d built over a CanvasStub. The constructor
 * requires a metrics provider and a chart, and sets the readonly _canvas to null, so MeasureText
 * always takes the provider path. That path measures the text within the style's bounds or the
 * output region and rounds the result up. For rotated text, the external size is the axis-aligned
 * box around the rotated rectangle.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using System.Runtime;
using GrapeCity.QuaveRen.Drawing;
using System.Linq;
using System.Numerics;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	using Rectangle = System.Drawing.Rectangle;
	using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
	/// <summary>
	/// This device does not actually write out to disk or draw anything.
	/// It is used to measure text to avoid overlap.
	/// </summary>
	internal sealed class MeasuringDevice : IChartDevice
	{
		/// <summary>
		/// Used for text measurement.
		/// </summary>
		private readonly ITextMetricsProvider _tm;
		private readonly DrawingDevice _device;
		private readonly Canvas _canvas;
		private readonly IChart _chart;

		public MeasuringDevice(ITextMetricsProvider tm, IChart chart)
		{
			if (tm == null)
				throw new ArgumentNullException(nameof(tm));
			if (chart == null)
				throw new ArgumentNullException(nameof(chart));

			_chart = chart;
			_tm = tm;
			// OutputRegion is read from this device during measuring, so it must be set before
			// MeasureText is called for styles whose ExternalBounds are zero.
			_device = new Device2d(new CanvasStub());
			_canvas = null;
		}

		/// <summary>
		/// Tries to get the text bounds with a simple measuring method, but gets them
		/// more precisely if a graphics context is set.
		/// </summary>
		/// <param name="text">The info about the text whose size needs to be determined.</param>
		/// <returns>The measured result</returns>
		public MeasureTextInfo MeasureText(Text text)
		{
			if (_canvas != null)
				return _canvas.MeasureText(text.TextValue, text.AnchorPoint, text.Style);
			else
			{
				this.MeasureText(text.TextValue, text.Style, out SizeF ib, out SizeF nb);
				// Both rectangles start at (0,0). The first holds the rotated (external) size and
				// the second the unrotated (internal) size.
				return new MeasureTextInfo(new RectangleF(new PointF(0, 0), ib), new RectangleF(new PointF(0, 0), nb));
			}

		}
		
		/// <summary>
		/// Measures the dimensions of the text when drawn at the default size. Maintains proper dimensions if rotated.
		/// </summary>
		private void MeasureText(string contentText, TextStyle textStyle, out SizeF externalBounds, out SizeF internalBounds)
		{
			float width;
			float height;
			
			if( _tm == null )
			{
				internalBounds = externalBounds = SizeF.Empty;
				return;
			}
			
			// A zero width or height in ExternalBounds means the style gives no limit on that
			// side, so the output region's size is used instead.
			width = textStyle.ExternalBounds.Width;
			height = textStyle.ExternalBounds.Height;
			if(width == 0)
				width = this.OutputRegion.Width;
			if(height == 0)
				height = this.OutputRegion.Height;
			// Vertical text is measured as one character per line, e.g. "AB" becomes "A", newline,
			// "B".
			if (textStyle.IsVertical)
				contentText = string.Join("\n", contentText.ToCharArray().Select(x => x.ToString()).ToArray());
			StringFormatEx fmt = StringFormatEx.GetGenericTypographic;
			CanvasAdapter.FillStringFormat(fmt, textStyle);
			// A limit below float.Epsilon, such as when the output region is also zero, is passed
			// as float.MaxValue so the text is unconstrained on that side.
			var size = _tm.MeasureString(textStyle.Font, contentText, this._chart.Style, fmt, width < float.Epsilon ? float.MaxValue : width, height < float.Epsilon ? float.MaxValue : height, null);

			// Sizes are rounded up, e.g. 12.1 by 8.0 becomes 13 by 8.
			width  = (float)Math.Ceiling(size.Width);
			height = (float)Math.Ceiling(size.Height);
			internalBounds = new SizeF(width, height);
			// An angle within float.Epsilon of zero counts as unrotated.
			if (Math.Abs(textStyle.Angle) <= float.Epsilon)
			{
				externalBounds = internalBounds;
			}
			else
			{
				// The angle is in degrees and is converted to radians. The four corners are
				// rotated about the origin, and the external size is the span of their X and Y,
				// e.g. a 10 by 4 box at 90 degrees gives about 4 by 10.
				Matrix3x2 m = Matrix3x2.CreateRotation((float)(Math.PI / 180 * textStyle.Angle));
				Vector2[] vs = new Vector2[] { new Vector2(0, 0), new Vector2(0, height), new Vector2(width, 0), new Vector2(width, height) }.Select(v => Vector2.Transform(v, m)).ToArray();
				var minx = Math.Min(Math.Min(Math.Min(vs[0].X, vs[1].X), vs[2].X), vs[3].X);
				var maxx = Math.Max(Math.Max(Math.Max(vs[0].X, vs[1].X), vs[2].X), vs[3].X);
				var miny = Math.Min(Math.Min(Math.Min(vs[0].Y, vs[1].Y), vs[2].Y), vs[3].Y);
				var maxy = Math.Max(Math.Max(Math.Max(vs[0].Y, vs[1].Y), vs[2].Y), vs[3].Y);
				externalBounds = new SizeF((float)(maxx - minx), (float)(maxy - miny));
			}
		}

		/// <summary>
		/// This and every member below delegate to the wrapped device, so the measuring device can
		/// be used wherever an IChartDevice is expected.
		/// </summary>
		public bool SetPlane(Vector3d origin, Vector3d ort1, Vector3d ort2)
		{
			return _device.SetPlane(origin, ort1, ort2);
		}

		public Bar InputRegion
		{
			get { return _device.InputRegion; }
			set { _device.InputRegion = value; }
		}
		public Rectangle OutputRegion
		{
			get { return _device.OutputRegion; }
			set { _device.OutputRegion = value; }
		}
		public float RotationAngleX { get { return _device.RotationAngleX; } set {_device.RotationAngleX = value;} }
		public float RotationAngleY { get { return _device.RotationAngleY; } set {_device.RotationAngleY = value;} }
		public float DX { get { return _device.DX; } set {_device.DX = value;} }
		public float DY { get { return _device.DY; } set {_device.DY = value;} }

		public float PerspectiveRatio { get { return _device.PerspectiveRatio; } set {_device.PerspectiveRatio = value;} }

		public ProjectionType Projection { get { return _device.Projection; } set {_device.Projection = value;} }
		public Vector3d GetObserverPoint() { return _device.GetObserverPoint();}
		public bool IsVectorOrientedToObserver(Vector3d planeNormal) { return _device.IsVectorOrientedToObserver(planeNormal); }
		public bool IsVectorOrientedToObserver(Vector3d origin, Vector3d planeNormal) { return _device.IsVectorOrientedToObserver(origin, planeNormal); }
		public bool IsPlaneOrientedToObserver(Vector3d o, Vector3d v1, Vector3d v2) { return _device.IsPlaneOrientedToObserver(o, v1, v2); }
		public object CurrentState { get { return _device.CurrentState; } set { _device.CurrentState = value; }}

		public PointF[] TransformPoints(PointF[] points) => _device.TransformPoints(points);
	}
}
