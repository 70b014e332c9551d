/*
 * Builds a MicroPdf417Barcode2 engine from MicroPDF417Options, copying compaction mode, file ID,
 * segment count and index, and version, and deriving the text encoding from the options' code
 * page.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MicroPDF417Renderer : BarCodeRendererBase
	{
		public MicroPDF417Renderer()
		{
			BarCodeOptionsBase option = new BarCodes.MicroPDF417Options();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
			MicroPdf417Barcode2 qr = new MicroPdf417Barcode2();
            BarCodes.MicroPDF417Options option = (BarCodes.MicroPDF417Options)Options;
            qr.CompactionMode = option.CompactionMode;
            qr.FileID = option.FileID;
            qr.SegmentCount = option.SegmentCount;
            qr.SegmentIndex = option.SegmentIndex;
            qr.SymbolVersion = option.Version;
            // An unknown code page makes Encoding.GetEncoding throw. This surfaces from Action on
            // the next size, label or render call, not when the option is set.
            qr.Encoding = System.Text.Encoding.GetEncoding(option.EncodingCodePage);
			return qr;
		}
	}
}
