using System;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class BarcodeBase
	{
		protected const char LineBreakReplacement = '\u2000';

		protected const char RtlMarkChar = '\u200F';

		/// <summary>
		/// Characters from U+2000 to U+200F become single raw bytes by subtracting this offset. For
		/// example, U+2000 (8192) becomes 240 and U+200F (8207) becomes 255.
		/// </summary>
		internal const short CharToByteOffset = 7952;

		/// <summary>
		/// This is 1440 units per inch, which is twips, not typographic points.
		/// </summary>
		protected const float PointsPerInch = 1440f;

		protected bool ValueChanged;

		protected byte[] EncodedBytes;

		protected byte[] RawBytes;

		protected double NominalBarWidth;

		protected double BarHeight;

		/// <summary>
		/// Check-digit
		/// </summary>
		public bool CheckDigit = true;

		/// <summary>
		/// Width of the module
		/// </summary>
		public double InnerModuleSize = -1d;

		/// <summary>
		/// Width of the fixed module
		/// </summary>
		private double fixedModuleSize = -1d;

		/// <summary>
		/// Size determination flag
		/// </summary>
		private bool isAutoModuleSize = true;

		/// <summary>
		/// Minimum height
		/// </summary>
		public double MinHeight = -1d;

		/// <summary>
		/// The DpiX of the barcode
		/// </summary>
		public int DpiX = 96;

		/// <summary>
		/// The DpiY of the barcode.
		/// Normally this value need to same with DpiX.
		/// </summary>
		public int DpiY = 96;

		/// <summary>
		/// Character string contracting rate
		/// </summary>
		public int BarRatio = 100;

		/// <summary>
		/// Clipping area
		/// </summary>
		public SizeF ClipSize = new SizeF(-1f, -1f);

		/// <summary>
		/// Barcode string size fix language.
		/// </summary>
		public int FixLength = -1;

		/// <summary>
		/// The correction value of the width of the bar by DpiX
		/// </summary>
		public int BarAdjustX;

		/// <summary>
		/// The correction value of the width of the bar by DpiY
		/// </summary>
		public int BarAdjustY;

		/// <summary>
		/// This is the fallback whenever a null encoding is assigned or stored.
		/// </summary>
		private static readonly Encoding DefaultEncoding = BarCodeOptionsBase.DEFAULT_ENCODING;

		/// <summary>
		/// Encoding(for ANSI Barcode, this will be CP1252 or CP437)
		/// </summary>
		private Encoding encoding = DefaultEncoding;

		protected BarcodeBase()
		{
		}

		protected abstract void ComputeModules();

		protected abstract SizeF ComputeBarcodeSize();

		protected abstract void DrawBarcode(IDrawingDevice dc);

		/// <summary>
		/// Whether a composite symbol is used.
		/// </summary>
		protected bool CompositeSymbolUsed {
			get {
				return compositeSymbolUsed;
			}

			set {
				compositeSymbolUsed = value;
			}
		}

		/// <summary>
		/// Width of the fixed module
		/// </summary>
		public double FixedMoudleSize {
			get {
				return this.fixedModuleSize;
			}

			set {
				this.fixedModuleSize = value;
			}
		}

		/// <summary>
		/// Size determination flag
		/// </summary>
		public bool IsAutoModuleSize {
			get {
				return this.isAutoModuleSize;
			}

			set {
				this.isAutoModuleSize = value;
			}
		}

		/// <summary>
		/// Encoding(for ANSI Barcode, this will be CP1252 or CP437)
		/// </summary>
		public virtual Encoding Encoding {
			get {
				// This never returns null, so callers can pass it straight to ToEncodedBytes.
				return (this.encoding ?? DefaultEncoding);
			}

			set {
				this.encoding = (value ?? DefaultEncoding);
			}
		}

		private string valueText;
		/// <summary>
		/// Gets or sets the code character string.
		/// </summary>
		public string Value {
			get {
				return this.valueText;
			}

			set {
				this.valueText = value;
				// A new value always invalidates the cached conversion. This includes null, so
				// ConvertCode runs PrepareValue again.
				this.isConverted = false;
				// A null value clears EncodedBytes, so PrepareValue reports the missing value.
				if (this.valueText == null) { this.EncodedBytes = null; return; }
				this.ValueChanged = false;
				// Subclass preprocessing runs before encoding, so any placeholder characters it
				// inserts reach ToEncodedBytes.
				string processed = this.PreprocessValue(this.valueText);
				this.EncodedBytes = ToEncodedBytes(processed, this.Encoding);
			}
		}

		/// <summary>
		/// This encodes text, but each character in the U+2000 to U+200F range is written as one
		/// raw byte (240 to 255) instead of through the encoding. An empty or null string gives an
		/// empty array.
		/// </summary>
		internal static byte[] ToEncodedBytes(string str, Encoding encoding)
		{
			if (string.IsNullOrEmpty(str)) {
				return new byte[0];
			}

			// The buffer is sized for the whole string encoded normally. The copy at the end trims
			// it to the bytes actually written.
			var buffer = new byte[encoding.GetByteCount(str.ToCharArray())];
			int start = 0;
			int written = 0;
			int i = 0;
			while (i < str.Length) {
				// Text before a placeholder is flushed first, so bytes stay in input order. The
				// placeholder itself is then written as its mapped byte.
				if (str[i] >= LineBreakReplacement && str[i] <= RtlMarkChar) {
					if (i != start) {
						byte[] chunk = encoding.GetBytes(str.Substring(start, i - start));
						Array.Copy(chunk, 0, buffer, written, chunk.Length);
						written += chunk.Length;
					}
					start = i + 1;
					buffer[written++] = (byte)(str[i] - CharToByteOffset);
				}

				i++;
			}

			// This flushes the run after the last placeholder, or the whole string if there were
			// none.
			if (i != start) {
				byte[] tail = encoding.GetBytes(str.Substring(start, i - start));
				Array.Copy(tail, 0, buffer, written, tail.Length);
				written += tail.Length;
			}

			var result = new byte[written];
			Array.Copy(buffer, 0, result, 0, written);
			return result;
		}

		/// <summary>
		/// Gets the code character that interpreted.
		/// </summary>
		public virtual string Label {
			get {
				return this.valueText;
			}
		}

		public virtual bool HasFnc1Support => false;

		/// <summary>
		/// Decide the barcode by the present value and size.
		/// </summary>
		public void ConvertCode()
		{
			// Conversion runs only once per value. CalculateSize and Render both call this.
			if (this.isConverted) {
				return;
			}
			this.PrepareValue();
			this.isConverted = true;
		}

		/// <summary>
		/// Calculate the size of the barcode.
		/// Shold run after the value is set.
		/// </summary>
		public SizeF CalculateSize()
		{
			// The value must be converted first, because module and size computation read the
			// encoder's results.
			this.ConvertCode();
			if (this.IsAutoModuleSize) {
				this.ComputeModules();
			} else {
				// With fixed sizing, ComputeModules is skipped. A subclass that throws from it can
				// still be used this way.
				this.InnerModuleSize = this.FixedMoudleSize;
			}
			// The print size and real size start out the same. Render later copies the real size
			// into m_DrawSize.
			this.m_AllSize = (this.m_RealSize = this.ComputeBarcodeSize());
			return this.m_AllSize;
		}

		/// <summary>
		/// Stores the size actually used in drawing.
		/// </summary>
		public SizeF m_RealSize;

		/// <summary>
		/// Stores the size specified in rendering.
		/// </summary>
		public SizeF m_DrawSize;

		/// <summary>
		/// Stores the print size
		/// </summary>
		public SizeF m_AllSize;

		private bool compositeSymbolUsed;

		/// <summary>
		/// Execute drawing
		/// </summary>
		/// <param name="dc"></param>
		/// <param name="location"></param>
		public void Render(IDrawingDevice dc, PointF location)
		{
			// This must be stored before drawing, because every fill helper offsets its shapes by
			// this location.
			this.drawLocation = location;
			this.m_DrawSize = this.m_RealSize;
			this.ConvertCode();
			this.DrawBarcode(dc);
		}

		/// <summary>
		/// Supplementary processing when setting the value of the present value as it.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected virtual string PreprocessValue(string value)
		{
			return value;
		}

		/// <summary>
		/// Converts the character string of the parameter into the graphic bar code.
		/// </summary>
		protected virtual void PrepareValue()
		{
			// A missing or empty encoded value is an error. Drawing never reaches the subclass
			// with no bytes.
			if (this.EncodedBytes == null || this.EncodedBytes.Length == 0) {
				throw new BarCodeException(BarCodeException.ErrorCodes.HaveNoValue);
			}
			if (this.GS1CompositeType != GS1CompositeType.None) {
				this.CompositeSymbolUsed = true;
			}
		}

		public GS1CompositeType GS1CompositeType;

		/// <summary>
		/// Converts the value[mm?] into the length by the dot range.
		/// </summary>
		/// <param name="val">Input value[dpi]</param>
		/// <param name="dpi"></param>
		/// <returns></returns>
		protected double ScaleByDpi(int val, int dpi)
		{
			// This converts thousandths of a millimetre to dots, since 25400 is one inch in those
			// units. For example, 254 at 96 dpi gives 0.96.
			return ((double)val) * ((double)dpi) / 25400.0;
		}

		/// <summary>
		/// Adjust the size of the bar according to the Dpi.
		/// </summary>
		protected virtual void ApplyDpiScaling()
		{
			double barModuleSize = this.InnerModuleSize;
			// -1 means no module size is set, so no scaling is applied.
			if (barModuleSize != -1.0) {
				// The size is truncated to an integer before scaling. Any result below one dot is
				// raised to one dot.
				this.InnerModuleSize = ScaleByDpi((int)this.InnerModuleSize, this.DpiX);
				if (this.InnerModuleSize < 1.0) {
					this.InnerModuleSize = 1.0;
				}
			}
		}

		protected double ApplyBarRatio(double val)
		{
			// A zero input gives 1 rather than 0, so every bar stays visible.
			if (val == 0.0) {
				return 1.0;
			}
			// BarRatio is a percentage. For example, 10 at 100 gives 10, and 10 at 50 gives 5.
			return val * this.BarRatio / 100;
		}

		protected void DrawModuleBar(IDrawingDevice dc, double x1, double y1, double x2, double y2, int moduleCount, int moduleIndex, int module, int leftOffset, int rightOffset)
		{
			int leftErase;
			int rightErase;
			// Bars lying wholly outside the visible module range are skipped. Partly visible bars
			// are shortened by whole modules on each side.
			if (!ClipModuleRange(moduleCount, moduleIndex, module, leftOffset, rightOffset, out leftErase, out rightErase)) {
				if (leftErase != 0) {
					x1 += this.InnerModuleSize * leftErase;
				}
				if (rightErase != 0) {
					x2 -= this.InnerModuleSize * rightErase;
				}
				this.DrawBar(dc, x1, y1, x2, y2);
			}
		}

		/// <summary>
		/// Draws the frame of the square register.
		/// </summary>
		protected void DrawBar(IDrawingDevice dc, double x1, double y1, double x2, double y2)
		{
			// The coordinates are turned into a width and height. Swapping first keeps the width
			// non-negative.
			if (x2 < x1) {
				double temp = x1;
				x1 = x2;
				x2 = temp;
			}
			x2 -= x1;

			y2 -= y1;
			// A DpiX of -1 suppresses drawing entirely.
			if (this.DpiX != -1) {
				if (this.BarAdjustX != 0) {
					// Adjusted widths and heights are kept at least one unit, so a negative
					// adjustment cannot erase a bar.
					x2 += this.BarAdjustX;
					if (x2 < 1.0) {
						x2 = 1.0;
					}
				}
				if (this.BarAdjustY != 0) {
					y2 += this.BarAdjustY;
					if (y2 < 1.0) {
						y2 = 1.0;
					}
				}

				this.FillBounds(dc, new RectangleF((float)x1, (float)y1, (float)x2, (float)y2));
			}
		}

		/// <summary>
		/// Draws multi-cornered frame.
		/// </summary>
		/// <param name="dc"></param>
		/// <param name="bounds"></param>
		protected void DrawPolygon(IDrawingDevice dc, PointF[] bounds)
		{
			var list = new PointF[bounds.Length];
			for (var i = 0; i < bounds.Length; i++) {
				var pointF = bounds[i];
				list[i] = new PointF(pointF.X + this.drawLocation.X, pointF.Y + this.drawLocation.Y);
			}
			dc.FillPolygon(list);
		}

		/// <summary>
		/// Draws the oval.
		/// </summary>
		/// <param name="dc"></param>
		/// <param name="center"></param>
		/// <param name="rx"></param>
		/// <param name="ry"></param>
		/// <param name="width"></param>
		protected void DrawEllipseAt(IDrawingDevice dc, PointF center, float rx, float ry, float width)
		{
			dc.DrawEllipse(new PointF(center.X + this.drawLocation.X, center.Y + this.drawLocation.Y), rx, ry, width);
		}

		/// <summary>
		/// Gets the quantity of the register deleted from structure of  the register image.
		/// </summary>
		protected static bool ClipModuleRange(int moduleCount, int moduleIndex, int module, int leftOffset, int rightOffset, out int leftEraseCount, out int rightEraseCount)
		{
			leftEraseCount = (rightEraseCount = 0);
			int first = leftOffset;
			// This is an inclusive index of the last visible module.
			int last = moduleCount - rightOffset - 1;
			int start = moduleIndex;
			int end = moduleIndex + module - 1;
			if (end < first || start > last) {
				return true;
			}
			if (start < first && end >= first) {
				leftEraseCount = first - start;
			}
			if (start <= last && end > last) {
				rightEraseCount = end - last;
			}
			return false;
		}

		private bool isConverted;

		/// <summary>
		/// Draws the square register.
		/// </summary>
		/// <param name="dc"></param>
		/// <param name="bounds"></param>
		private void FillBounds(IDrawingDevice dc, RectangleF bounds)
		{
			var rectangleF = new RectangleF(bounds.X + this.drawLocation.X, bounds.Y + this.drawLocation.Y, bounds.Width, bounds.Height);
			dc.FillRectangle(rectangleF);
		}

		private PointF drawLocation;
	}
}
