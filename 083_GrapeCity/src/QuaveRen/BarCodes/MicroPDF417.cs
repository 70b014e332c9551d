/*
 * Makes a MicroPDF417 barcode object from a MicroPDF417Options object that reports its changes
 * back here. Each OnCreateBarCode call copies the current option values into a new encoder.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MicroPDF417 : BarCodeBase
	{
		public MicroPDF417()
		{
			var options = new MicroPDF417Options();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var barcode = new InnerMicroPDF417();
			
			var optionsBase = ((MicroPDF417Options)Options);
			barcode.CompactionMode = optionsBase.CompactionMode;
			barcode.FileID = optionsBase.FileID;
			barcode.SegmentCount = optionsBase.SegmentCount;
			barcode.SegmentIndex = optionsBase.SegmentIndex;
			// The Version option is stored under the encoder's SymbolVersion name.
			barcode.SymbolVersion = optionsBase.Version;
			barcode.Encoding = optionsBase.Encoding;
			return barcode;
		}

	}
}
