/*
 * Renders a PDF417 symbol through a Pdf417Encoder that it owns. Setting Value turns line breaks
 * into a marker character; ConvertCode then hands the text to the encoder. The size comes from the
 * encoder's row count, and drawing fills one rectangle for each set cell in the encoder's bar
 * matrix.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Text;

	/// <summary>
	/// CCA and CCC conversion class.
	/// </summary>
	internal class Pdf417Barcode : BarcodeBase
	{
		public Pdf417Barcode(int column)
		{
			this.encoder = new Pdf417Encoder();
			this.encoder.Column = column;
			this.encoder.Encoding = this.Encoding;
		}

		public override Encoding Encoding {
			get {
				return base.Encoding;
			}

			set {
				base.Encoding = value;
				// The encoder holds its own encoding, so it must be updated whenever this one
				// changes.
				this.encoder.Encoding = this.Encoding;
			}
		}

		public override bool HasFnc1Support => true;

		protected override string PreprocessValue(string value)
		{
			if (!string.IsNullOrEmpty(value)) {
				// A CRLF pair becomes a single U+2000, which the base ToEncodedBytes writes as one
				// raw byte.
				value = value.Replace("\r", "").Replace('\n', '\u2000');
			}
			return value;
		}

		protected override void PrepareValue()
		{
			base.PrepareValue();
			// Value returns the raw text, so the same preprocessing is applied again before the
			// encoder gets it.
			this.encoder.CCA_Value = this.PreprocessValue(this.Value);

			this.encoder.CodeConv();
		}

		private readonly Pdf417Encoder encoder;

		protected override void ComputeModules()
		{
			// CalculateSize calls this when IsAutoModuleSize is true, so that flag must be false.
			throw new NotSupportedException();
		}

		protected override SizeF ComputeBarcodeSize()
		{
			int rowModules = this.encoder.Row * 2;
			BarHeight = this.InnerModuleSize;
			if (this.DpiX != -1) {
				// Corrects for non-square pixels, e.g. module 2, DpiX 96, DpiY 192 gives a bar
				// height of 4.
				BarHeight = BarHeight * this.DpiY / this.DpiX;
			}
			if (BarHeight < 1.0) {
				BarHeight = 1.0;
			}
			double height = BarHeight * rowModules;
			if (this.MinHeight == -1.0) {
				// MinHeight can only grow here, never shrink below a caller's value.
				this.MinHeight = height;
			} else if (this.MinHeight < height) {
				this.MinHeight = height;
			}

			return new SizeF(-1f, (float)((int)this.MinHeight));
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			double x = 0.0;
			double y = 0.0;
			double rowHeight = this.ApplyBarRatio(this.InnerModuleSize * 2.0);
			int row = this.encoder.Row;
			bool[,] array = this.encoder.DrawBar();
			for (int i = 0; i < row; i++) {
				// Each row starts one module to the right of x.
				double left = x + this.ApplyBarRatio(this.InnerModuleSize);
				int elementCount = this.encoder.GetElementCount();
				for (int j = 0; j < elementCount; j++) {
					if (array[i, j]) {
						this.DrawBar(dc, left, y, left + this.ApplyBarRatio(this.InnerModuleSize), y + rowHeight);
					}
					left += this.ApplyBarRatio(this.InnerModuleSize);
				}
				y += rowHeight;
			}
		}
	}
}
