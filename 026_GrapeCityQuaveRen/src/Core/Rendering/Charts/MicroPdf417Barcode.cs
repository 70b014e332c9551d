/*
 * Draws a MicroPDF417 symbol whose encoding is done by a MicroPdf417Encoder owned by this
 * instance. PrepareValue cleans the text, passes it to the encoder and runs its EncodeSymbol.
 * ComputeBarcodeSize and DrawBarcode then read the encoder's Row and bar matrix, so they rely on
 * that step having run first. The Encoding setter forwards every change, so text is turned into
 * bytes the same way on both sides.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MicroPdf417Barcode : BarcodeBase
	{
		private readonly MicroPdf417Encoder microPDF417;

		public MicroPdf417Barcode(int column)
			: base()
		{
			microPDF417 = new MicroPdf417Encoder();
			microPDF417.Column = column;
			microPDF417.Encoding = Encoding;
		}

		public override Encoding Encoding
		{
			get => base.Encoding;
			set
			{
				base.Encoding = value;
				microPDF417.Encoding = base.Encoding;
			}
		}

		public override bool HasFnc1Support { get => true; }

		protected override string PreprocessValue(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				return value.Replace("\r", "").Replace('\n', '\u2000');
			}

			return value;
		}

		protected override void PrepareValue()
		{
			CompositeSymbolUsed = true;
			base.PrepareValue();
			microPDF417.CCB_Value = PreprocessValue(Value);
			microPDF417.LinkageStatus = MicroPdf417Encoder2.Linkage.Linkage920;
			microPDF417.EncodeSymbol();
		}

		protected override void ComputeModules()
		{
			throw new NotSupportedException();
		}

		protected override SizeF ComputeBarcodeSize()
		{
			var barLines = microPDF417.Row * 2;
			BarHeight = InnerModuleSize;

			if (DpiX != -1)
			{
				BarHeight = BarHeight * DpiY / DpiX;
			}

			if (BarHeight < 1d)
			{
				BarHeight = 1d;
			}

			// Each encoder row spans two bar lines, so Row 11 with a bar height of 3 gives 3 * 22
			// = 66. MinHeight can be raised to this value but is never lowered below it.
			var preferHeight = BarHeight * barLines;
			if (MinHeight == -1d)
			{
				MinHeight = preferHeight;
			}

			if (MinHeight < preferHeight)
			{
				MinHeight = preferHeight;
			}

			return new SizeF(-1f, (float)(int)MinHeight);
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			// One row is two modules tall, matching the two lines per row counted when sizing.
			var length = InnerModuleSize * 2;
			length = ApplyBarRatio(length);

			var BarCodeField = microPDF417;

			var y = 0d;

			var bars = BarCodeField.DrawBar();

			for (var row = 0; row < BarCodeField.Row; row++)
			{
				var x = 0d;
				x = x + ApplyBarRatio(InnerModuleSize);
				var moduleWidth = BarCodeField.GetModuleWidth();

				for (var j = 0; j < moduleWidth; j++)
				{
					if (bars[row, j])
					{
						DrawBar(dc, x, y, x + ApplyBarRatio(InnerModuleSize), y + length);
					}

					x = x + ApplyBarRatio(InnerModuleSize);
				}
				// length already went through ApplyBarRatio once, so the vertical step equals
				// the bar height.
				y = y + length;
			}
		}
	}
}
