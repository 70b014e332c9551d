/*
 * Builds an InnerGS1QRCodeMode from QRCodeOptions, copying error level, version, mask and
 * encoding. Connection is always off and ConnectionNumber is not copied. Binary mode follows the
 * base class's Mode, whose setter marks the barcode dirty.
 */
using System;
using BarEngine;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class GS1QRCode : BarCodeBase
	{
		public GS1QRCode()
		{
			var qrcodeOptions = new QRCodeOptions();
			qrcodeOptions.SetNotify(this);
			m_Options = qrcodeOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var options = (QRCodeOptions) Options;
			return new InnerGS1QRCodeMode
			{
				ErrorLevel = options.ErrorLevel,
				Version = options.Version,
				Mask = options.Mask,
				Connection = false,
				Encoding = options.Encoding,
				ForceBinaryMode = (Mode == EncodingMode.Binary)
			};
		}
	}
}
