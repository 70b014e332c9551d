/*
 * Builds a Gs1QrCode engine from QRCodeOptions. Connection is always off, so the options'
 * connection number is not used, and binary mode follows the base Mode.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class QRCodeSimpleRenderer : BarCodeRendererBase
	{
		public QRCodeSimpleRenderer()
		{
			BarCodeOptionsBase option = new BarCodes.QRCodeOptions();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
            BarCodes.QRCodeOptions option = (BarCodes.QRCodeOptions)Options;
            // Error level, version, mask and encoding come from the options. ForceBinaryMode is
            // true only when Mode is Binary.
            return new Gs1QrCode()
            {
                ErrorLevel = option.ErrorLevel,
                Version = option.Version,
                Mask = option.Mask,
                Connection = false,
                Encoding = option.Encoding,
                ForceBinaryMode = Mode == BarCodes.BarEngine.EncodingMode.Binary
            };
		}
	}
}
