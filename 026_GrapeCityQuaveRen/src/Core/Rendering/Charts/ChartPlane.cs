/*
 * Serves as a chart drawing device that measures text itself and passes every projection,
 * orientation, state and point-transform member to an internal Scene3dRenderer built around a
 * NoOpRenderer. MeasureText lays out text through the ITextMetricsProvider and the chart style
 * given at construction. The layout is limited by the style's external bounds, or else by the
 * output region. It returns both the unrotated size and the axis-aligned extent after the style's
 * angle is applied. Projection settings made here therefore affect the same device that later
 * plane and observer queries consult.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ChartPlane : DeviceBase
    {
        #region Private fields

        /// <summary>
        /// The provider that MeasureTextSize uses; the constructor rejects null.
        /// </summary>
        private readonly ITextMetricsProvider textMetrics;
        /// <summary>
        /// The target of all forwarded members; it is created once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly ProjectedDeviceBase device;
        /// <summary>
        /// The constructor leaves this null, so MeasureText takes the MeasureTextSize path.
        /// </summary>
        private readonly PrimitiveRenderer primitiveRenderer;
        private readonly IChart chart;

        #endregion Private fields

        #region Constructors

		public ChartPlane(ITextMetricsProvider tm, IChart chart)
        {
			if (tm == null)
                throw new ArgumentNullException("tm");
			if (chart == null)
                throw new ArgumentNullException("chart");

			this.chart = chart;

            textMetrics = tm;

            this.device = new Scene3dRenderer(new NoOpRenderer());
            primitiveRenderer = null;
        }
        #endregion Constructors

		#region Implementation of DeviceBase

		#region Implementation of PrimitiveRenderer

		/// <summary>
		///  Measures displayed text.
		/// </summary>
		/// <param name="text">Text info.</param>
		/// <returns>Returns text metrics.</returns>
		public TextMeasurement2 MeasureText(TextShape text)
		{
		    if (primitiveRenderer != null)
		        return primitiveRenderer.MeasureText(text.TextValue, text.AnchorPoint, text.Style);

		    SizeF externalBounds, internalBounds;
		    MeasureTextSize(text.TextValue, text.Style, out externalBounds, out internalBounds);
		    // Both rectangles start at the origin, so only their sizes matter: the first is the
		    // rotated extent and the second the unrotated size.
		    return new TextMeasurement2(new RectangleF(new PointF(0.0f, 0.0f), externalBounds), new RectangleF(new PointF(0.0f, 0.0f), internalBounds));
        }
        
        /// <summary>
        /// Outputs the measured size before rotation (internalBounds) and the axis-aligned size
        /// after rotation by the style's angle (externalBounds). Both are empty when there is no
        /// metrics provider.
        /// </summary>
        private void MeasureTextSize(string contentText, TextStyle2 textStyle, out SizeF externalBounds, out SizeF internalBounds)
        {
			ITextMetricsProvider tm = this.textMetrics;
			if (tm == null)
			{
				internalBounds = SizeF.Empty;
				externalBounds = internalBounds;
				return;
			}

			bool isVertical = textStyle.IsVertical;
			SizeF styleBounds = textStyle.ExternalBounds;
			float width = styleBounds.Width;
			styleBounds = textStyle.ExternalBounds;
			float height = styleBounds.Height;
			// A zero style dimension falls back to the output region. If that is also zero, the
			// measure call passes float.MaxValue as the limit.
			if (width == 0.0f)
				width = (float)this.OutputRegion.Width;
			if (height == 0.0f)
				height = (float)this.OutputRegion.Height;

			// Vertical text is measured one character per line, so "ab" becomes "a\nb".
			if (isVertical)
				contentText = string.Join("\n", contentText.ToCharArray().Select(x => x.ToString()).ToArray());

			var format = GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic;
			CanvasPrimitiveRenderer.ApplyTextFormat(format, textStyle);
			TextMetrics sz = tm.MeasureString(textStyle.Font, contentText,
				chart.Style, format,
				width < float.Epsilon ? float.MaxValue : width, height < float.Epsilon ? float.MaxValue : height, null);
			// Sizes are rounded up to whole units, so a measured 12.3 by 8.1 becomes 13 by 9.
			width = (float)Math.Ceiling((double)sz.Width);
            height = (float)Math.Ceiling((double)sz.Height);
            internalBounds = new SizeF(width, height);
			// Unrotated text needs no corner math, so the external size equals the internal size.
			if (Math.Abs(textStyle.Angle) <= float.Epsilon)
			{
				externalBounds = internalBounds;
				return;
			}
			// Degrees are converted to radians, and the four corners of the box are rotated; the
			// spread of their X and Y values gives the axis-aligned size. For 90° on a 40×10 box,
			// the corners land near (0,0), (-10,0), (0,40) and (-10,40), which gives about 10×40.
			var rotation = Matrix3x2.CreateRotation((float)(0.017453292519943295 * textStyle.Angle));
			var points = (new[]
			{
			  new Vector2(0.0f, 0.0f),
			  new Vector2(0.0f, height),
			  new Vector2(width, 0.0f),
			  new Vector2(width, height)
			}).Select(v => Vector2.Transform(v, rotation)).ToArray();
			float minX = Math.Min(Math.Min(Math.Min(points[0].X, points[1].X), points[2].X), points[3].X);
			float maxX = Math.Max(Math.Max(Math.Max(points[0].X, points[1].X), points[2].X), points[3].X);
			float minY = Math.Min(Math.Min(Math.Min(points[0].Y, points[1].Y), points[2].Y), points[3].Y);
            float maxY = Math.Max(Math.Max(Math.Max(points[0].Y, points[1].Y), points[2].Y), points[3].Y);
            externalBounds = new SizeF(maxX - minX, maxY - minY);
		}

		#endregion Implementation of PrimitiveRenderer

		#region Implementation of ProjectedDeviceBase

		public bool SetPlane(Vector3d origin, Vector3d ort1, Vector3d ort2)
		{
			return this.device.SetPlane(origin, ort1, ort2);
		}
		#endregion Implementation of ProjectedDeviceBase

		#endregion Implementation of DeviceBase

		#region Implementation of ProjectedDeviceBase

		#region Implementation of IOutputDevice

		/// <summary>
		/// The region, rotation and projection members below read and write the wrapped device
		/// directly and keep no copy here.
		/// </summary>
		public Size3D InputRegion
        {
			get { return this.device.InputRegion; }
			set { this.device.InputRegion = value; }
		}

        public Rectangle OutputRegion
        {
			get { return this.device.OutputRegion; }
			set { this.device.OutputRegion = value; }
		}

		#endregion Implementation of IOutputDevice

		#region Implementation of IAxonometricDevice

        public float RotationAngleX
        {
			get { return this.device.RotationAngleX; }
			set { this.device.RotationAngleX = value; }
		}

        public float RotationAngleY
        {
			get { return this.device.RotationAngleY; }
			set { this.device.RotationAngleY = value; }
		}

        public float DX
        {
			get { return this.device.DX; }
			set { this.device.DX = value; }
		}

        public float DY
        {
			get { return this.device.DY; }
			set { this.device.DY = value; }
		}

        public float PerspectiveRatio
        {
			get { return this.device.PerspectiveRatio; }
			set { this.device.PerspectiveRatio = value; }
		}

        public ProjectionType Projection
        {
			get { return this.device.Projection; }
			set { this.device.Projection = value; }
		}
		#endregion Implementation of IAxonometricDevice

		#region Implementation of ICartesianDevice

		public Vector3d GetObserverPoint()
		{
			return this.device.GetObserverPoint();
		}

		public bool IsVectorOrientedToObserver(Vector3d planeNormal)
		{
			return this.device.IsVectorOrientedToObserver(planeNormal);
		}

		public bool IsVectorOrientedToObserver(Vector3d origin, Vector3d planeNormal)
		{
			return this.device.IsVectorOrientedToObserver(origin, planeNormal);
		}

		public bool IsPlaneOrientedToObserver(Vector3d o, Vector3d v1, Vector3d v2)
		{
			return this.device.IsPlaneOrientedToObserver(o, v1, v2);
		}

		#endregion Implementation of ICartesianDevice

		#region Implementation of IRestorable

		public object CurrentState
		{
			get { return this.device.CurrentState; }
			set { this.device.CurrentState = value; }
		}
		#endregion Implementation of IRestorable

		#region Implementation of ITransformableDevice

		public PointF[] TransformPoints(PointF[] points)
		{
			return this.device.TransformPoints(points);
		}
		#endregion Implementation of ITransformableDevice

		#endregion Implementation of ProjectedDeviceBase
	}
}
