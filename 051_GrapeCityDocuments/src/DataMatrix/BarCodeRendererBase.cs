using System;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
	/// <summary>
	/// Base class of the barcode renderers.
	/// </summary>
	internal abstract partial class BarCodeRendererBase
	{
		/// <summary>
		/// First character of the special token range.
		/// </summary>
		protected const char FirstSpecialChar = '\u2000';

		/// <summary>
		/// Last character of the special token range.
		/// </summary>
		protected const char LastSpecialChar = '\u200F';

		/// <summary>
		/// Offset which turns a special token character into its byte value.
		/// </summary>
		protected const short SpecialCharOffset = 8192 - 240;

		/// <summary>
		/// Number of twips per inch.
		/// </summary>
		protected const float PointsPerInch = 1440;

		#region(Members)
        /// <summary>
        /// String to handle
        /// </summary>
		private string _plainText;
        /// <summary>
        /// Is the encoding step skipped?
        /// </summary>
		protected bool encodingSkipped;
        /// <summary>
        /// Text byte array
        /// </summary>
        protected byte[] encodedData;
        /// <summary>
        /// Byte array used as fallback.
        /// </summary>
        protected byte[] fallbackData;
        /// <summary>
        /// Minimum width.
        /// </summary>
        protected double minimumWidth;
        /// <summary>
        /// Maximum width.
        /// </summary>
        protected double maximumWidth;

        /// <summary>
        /// Horizontal adjust value of the bar.
        /// </summary>
        public int HorizontalAdjust;
        /// <summary>
        /// Vertical adjust value of the bar.
        /// </summary>
        public int VerticalAdjust;
        /// <summary>    
        /// Size of the barcode content.
        /// </summary>
		public SizeF ContentSize;
        /// <summary>    
        /// Size used while drawing.
        /// </summary>
        public SizeF RenderSize;
        /// <summary>    
        /// Size computed by the layout.
        /// </summary>
        public SizeF LayoutSize;

        /// <summary>
        /// Output position of the barcode.
        /// </summary>
		private PointF _location;

        /// <summary>
        /// Is built?
        /// </summary>
		private bool _normalized;

		private bool _gs1Mode;

		/// <summary>
		/// GS1 composite type of the barcode.
		/// </summary>
		public GS1CompositeType Gs1Composite;

		/// <summary>
		/// Show the value?
		/// </summary>
		public bool ShowValue = true;

		/// <summary>
		/// Bar height.
		/// </summary>
		public double BarHeight = -1;

		private double _requestedHeight = -1;

		private bool _autoHeight = true;

		/// <summary>
		/// Scale factor.
		/// </summary>
		public double ScaleFactor = -1;

		/// <summary>
		/// Resolution.
		/// </summary>
		public int Resolution = 96;

		/// <summary>
		/// Target resolution.
		/// </summary>
		public int TargetResolution = 96;

		/// <summary>
		/// Scale in percent.
		/// </summary>
		public int FullScale = 100;

		/// <summary>
		/// Minimum size of the output area.
		/// </summary>
		public SizeF MinimumSize = new SizeF(0f, 0f);

		/// <summary>
		/// Fixed width.
		/// </summary>
		public int FixedWidth = -1;

		#endregion //(Members)

        /// <summary>
        /// The renderer defaults to UTF-8, the same encoding the option sets use.
        /// </summary>
        private static readonly System.Text.Encoding defaultEncoding = BarCodeOptionsBase.Utf8Encoding;
        private System.Text.Encoding _enc = defaultEncoding;

        /// <summary>
        /// Creates a new instance of the <see cref="BarCodeRendererBase"/> class.
        /// </summary>
        protected BarCodeRendererBase()
        {
        }

        /// <summary>
        /// Draws the barcode.
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="foreColor"></param>
		protected abstract void DrawBarcode(IDrawingDevice dev, Color foreColor);

        /// <summary>
        /// Fits the module size and bar height when the height is automatic (called by Measure).
        /// </summary>
		protected abstract void CalculateAutoHeight();

        /// <summary>
        /// The size of the barcode content (called by Measure).
        /// </summary>
		protected abstract SizeF CalculateContentSize();

        /// <summary>
        /// Gets or sets a value indicating whether the GS1 mode is on.
        /// </summary>
        protected bool Gs1Mode
        {
            get { return _gs1Mode; }
            set { _gs1Mode = value; }
        }

        /// <summary>
        /// Gets or sets the requested bar height.
        /// </summary>
        public double RequestedHeight
        {
            get { return _requestedHeight; }
            set { _requestedHeight = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the bar height is calculated automatically.
        /// </summary>
        public bool AutoHeight
        {
            get { return _autoHeight; }
            set { _autoHeight = value; }
        }

        /// <summary>
        /// Gets or sets the encoding, which is used to convert the text to the bit array.
        /// </summary>
        public virtual System.Text.Encoding Encoding
        {
            // The encoding is never null: null is replaced by UTF-8 on both get and set.
            get { return _enc ?? defaultEncoding; }
            set { _enc = value ?? defaultEncoding; }
        }

        /// <summary>
        /// Gets or sets the text which should be encoded and be output as a barcode.
        /// </summary>
        public string Text
        {
            get { return _plainText; }
            set
            {
                // Marking the renderer as not built forces the next Build or Measure to validate
                // again.
                _plainText = value;
                _normalized = false;

                // A null Text leaves the previous encodedData in place.
                if (_plainText != null)
                {
                    encodingSkipped = false;
                    string value2 = this.EncodeText(this._plainText);
                    // The bytes are produced here, with whatever Encoding is set at this moment.
                    // Set Encoding before Text, because changing Encoding later does not re-encode
                    // the text.
                    encodedData = FormatText(value2, Encoding);
                }
            }
        }


        internal static byte[] FormatText(string value, System.Text.Encoding enc)
        {
            // The size is taken from the whole string. Each special character is emitted below as
            // a single byte, which takes no more room than its encoded form, so the buffer is
            // always large enough and is trimmed at the end.
            byte[] buf = new byte[enc.GetByteCount(value.ToCharArray())];
            int destStart = 0;
            int i = destStart;
            int j = i;
            for (; i < value.Length; i++)
            {
                if (value[i] >= FirstSpecialChar && value[i] <= LastSpecialChar)
                {
                    if (i != j)
                    {
                        byte[] tmp = enc.GetBytes(value.Substring(j, i - j));
                        Array.Copy(tmp, 0, buf, destStart, tmp.Length);
                        destStart += tmp.Length;
                    }
                    j = i + 1;
                    buf[destStart++] = (byte)(value[i] - SpecialCharOffset);
                }
            }
            // Flushes any text that follows the last token, or the whole string if it contains no
            // tokens.
            if (i != j)
            {
                byte[] tmp = enc.GetBytes(value.Substring(j, i - j));
                Array.Copy(tmp, 0, buf, destStart, tmp.Length);
                destStart += tmp.Length;
            }
            // Copies only the bytes written, because the first buffer can be longer than the
            // output.
            byte[] buf2 = new byte[destStart];
            Array.Copy(buf, 0, buf2, 0, destStart);
            return buf2;
        }

        /// <summary>
        /// Gets the text which is displayed.
        /// </summary>
        public virtual string DisplayText
        {
            get { return _plainText; }
        }

        /// <summary>
        /// Returns true if the barcode has a fixed size.
        /// </summary>
        public virtual bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Build, if it not built.
        /// </summary>
        public void Build()
		{
			// Validation runs once per Text value, because setting Text resets _normalized.
			if (_normalized)
				return;

			Validate();
			_normalized = true;
		}

        /// <summary>
        /// Measures the barcode.
        /// </summary>
        /// <returns>The size of the barcode.</returns>
        public SizeF Measure()
        {
            // Build runs first, so an empty value throws before any size is calculated.
            Build();
            if (_autoHeight)
            {
                CalculateAutoHeight();
            }
            else
            {
                // With automatic height off, the requested height is used as given.
                BarHeight = RequestedHeight;
            }
            LayoutSize = ContentSize = CalculateContentSize();
            return LayoutSize;
        }

		/// <summary>
		/// Draws the barcode at the specified location.
		/// </summary>
		/// <param name="dev"></param>
		/// <param name="foreColor"></param>
		/// <param name="location"></param>
		public void Draw(IDrawingDevice dev, Color foreColor, PointF location)
		{
			_location = location;
			// RenderSize comes from the last Measure. Drawing without measuring first uses
			// whatever ContentSize holds.
			RenderSize = ContentSize;

			Build();
			this.DrawBarcode(dev, foreColor);
		}

        /// <summary>
        /// Encodes the plain text.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
		protected virtual string EncodeText(string src)
		{
			return src;
		}

        /// <summary>
        /// Checks the data.
        /// </summary>
        protected virtual void Validate()
		{
			// A null or empty byte array, for example from an empty Text, throws NotHaveValue.
			if (encodedData == null || encodedData.Length == 0) {
				throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue); 
			}
			// Any GS1 composite type switches GS1 mode on. GS1 mode is never switched off here.
			if (this.Gs1Composite != GS1CompositeType.None)
			{
				this.Gs1Mode = true;
			}
		}

		/// <summary>
		/// Convert a length in 1/25400 inch to pixel.
		/// </summary>
		/// <param name="inch"></param>
		/// <param name="dpi"></param>
		/// <returns></returns>
		protected double ToPixels(int inch, int dpi)
		{
            // The length is in 1/25400 inch. For example, 2540 at 96 dpi gives 9.6 px. inch * dpi
            // is computed in int before the division.
            return inch * dpi / 25400d;
		}

        /// <summary>
        /// Converts the bar height to pixels.
        /// </summary>
        protected virtual void ApplyDpiScaling()
		{
			// -1 marks an unset height and is left untouched. Any other height is converted to
			// pixels and kept at least 1 px tall.
			if (BarHeight != -1)
			{
				BarHeight = this.ToPixels((int)BarHeight, Resolution);
				if (BarHeight < 1)
				{
					BarHeight = 1;
				}
			}
		}

        /// <summary>
        /// Applies the scale in percent.
        /// </summary>
        protected double ScalePercent(double target)
        {
            // A target of 0 returns 1.0 instead of being scaled, so the result is never zero.
            if (target == 0)
            {
                return 1.0;
            }
            else
            {
                // For example, a target of 3 with FullScale 150 gives 4.5.
                return target * FullScale / 100.0;
            }
        }

        /// <summary>
        /// Paints a bar clipped to the visible modules.
        /// </summary>
        protected void DrawBarClipped(IDrawingDevice dev, Color foreColor, double left, double top, double right, double bottom, int totalCount, int start, int count, int leadingClip, int trailingClip)
        {
            int startSkip, endSkip;
            // A true result means the bar lies wholly outside the visible modules, and nothing is
            // drawn.
            if (!CheckClipping(totalCount, start, count, leadingClip, trailingClip, out startSkip, out endSkip))
            {
                if (startSkip != 0)
                {
                    left += this.BarHeight * startSkip;
                }
                if (endSkip != 0)
                {
                    right -= this.BarHeight * endSkip;
                }
                this.DrawRectangle(dev, foreColor, left, top, right, bottom);
            }
        }

        /// <summary>
        /// Paints a rectangle given by its edges.
        /// </summary>
        protected void DrawRectangle(IDrawingDevice dev, Color foreColor, double left, double top, double right, double bottom)
        {
            // The edges may arrive in either order; swapping them keeps the width non-negative.
            if (right < left)
            {
                double buf = left;
                left = right;
                right = buf;
            }
            // From here on, right and bottom hold the width and the height.
            right -= left;
            bottom -= top;

            // A Resolution of -1 paints nothing.
            if (this.Resolution != -1)
            {
                if (HorizontalAdjust != 0)
                {
                    right += HorizontalAdjust;
                    // The adjustment can shrink a bar, but the width never falls below 1 px.
                    if (right < 1)
                    {
                        right = 1;
                    }
                }

                if (VerticalAdjust != 0)
                {
                    bottom += VerticalAdjust;
                    // The height has the same 1 px minimum.
                    if (bottom < 1)
                    {
                        bottom = 1;
                    }
                }

                this.FillRect(dev, new RectangleF((float)left, (float)top, (float)right, (float)bottom), foreColor);
            }
        }

        /// <summary>
        /// Paints a polygon.
        /// </summary>
        protected void DrawPolygon(IDrawingDevice dev, PointF[] points)
        {
            // The points are copied, so the caller's array is not shifted by the location.
            PointF[] moved = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                PointF pt = points[i];
                moved[i] = new PointF(pt.X + _location.X, pt.Y + _location.Y);
            }
            dev.FillPolygon(moved);
        }

        /// <summary>
        /// Paints a circle.
        /// </summary>
        protected void DrawCircle(IDrawingDevice dev, PointF center, float width, float height, float thickness)
        {
            dev.DrawEllipse(new PointF(center.X + _location.X, center.Y + _location.Y), width, height, thickness);
        }

        /// <summary>
        /// Returns true if the range lies outside the visible area; otherwise returns the clipped counts.
        /// </summary>
        protected static bool CheckClipping(int totalCount, int start, int count, int leadingClip, int trailingClip, out int startSkip, out int endSkip)
        {
            startSkip = endSkip = 0;
            int visibleStart = leadingClip;
            // The visible range covers indexes leadingClip through totalCount - trailingClip - 1,
            // inclusive. For example, total 10 with clips 2 and 1 gives 2..8.
            int visibleEnd = totalCount - trailingClip - 1;
            int first = start;
            int last = start + count - 1;
            if (last < visibleStart || first > visibleEnd)
            {
                return true;
            }
            // Continuing the example, start 0 with count 4 covers 0..3, so startSkip is 2 and
            // endSkip stays 0.
            if (first < visibleStart && last >= visibleStart)
            {
                startSkip = visibleStart - first;
            }
            if (first <= visibleEnd && last > visibleEnd)
            {
                endSkip = last - visibleEnd;
            }
            return false;
        }

        /// <summary>
        /// Paint a Rectangle. 
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="rectangle"></param>
        /// <param name="foreColor"></param>
        private void FillRect(IDrawingDevice dev, RectangleF rectangle, Color foreColor)
		{
            // The location from Draw is added here, so callers pass coordinates relative to the
            // barcode.
            RectangleF rect = new RectangleF(rectangle.X + _location.X , rectangle.Y + _location.Y, rectangle.Width, rectangle.Height);
			dev.FillRectangle(rect);
		}
	}
}
