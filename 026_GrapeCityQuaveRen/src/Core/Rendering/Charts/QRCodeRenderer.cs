/*
 * Builds a QR engine from QRCodeOptions, choosing the engine class by model. It copies the error
 * level, version, mask, connection settings and encoding, and forces binary mode when the base
 * Mode is Binary.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class QRCodeRenderer : BarCodeRendererBase
	{
		public QRCodeRenderer()
		{
			BarCodeOptionsBase option = new BarCodes.QRCodeOptions();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
            BarCodes.QRCodeOptions option = (BarCodes.QRCodeOptions)Options;
            QRCodeEngine qr;
            // Only Model1 selects QrCodeEncoder; every other model value selects QrCodeSymbol.
            if (option.Model == BarCodes.QRCodeModel.Model1)
                qr = new QrCodeEncoder();
            else
                qr = new QrCodeSymbol();

            qr.ErrorLevel = option.ErrorLevel;
            qr.Version = option.Version;
            qr.Mask = option.Mask;
            qr.Connection = option.Connection;
            qr.ConnectionNo = option.ConnectionNumber;
            qr.Encoding = option.Encoding;
            // Mode is read from the base renderer, whose setter marks the engine dirty, so this
            // flag follows the latest Mode.
            qr.ForceBinaryMode = Mode == BarCodes.BarEngine.EncodingMode.Binary;
            return qr;
		}
	}
}
