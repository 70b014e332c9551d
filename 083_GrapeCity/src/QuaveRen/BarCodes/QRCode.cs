/*
 * QR code wrapper backed by QRCodeOptions. Each rebuild picks the engine class by model and copies
 * the version, mask, error level, connection and encoding settings.
 */
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class QRCode : BarCodeBase
	{
        public QRCode()
		{
			m_Options = new QRCodeOptions();
			
			var options = (QRCodeOptions)this.Options;
            options.SetNotify(this);
		}

        protected override InnerBarCodeBase OnCreateBarCode()
		{
			QRCodeOptions co = (QRCodeOptions)this.Options;

			InnerQRCode bc;
            // Only Model1 selects InnerQRCodeMode1; every other model value gets InnerQRCodeMode2.
            if (co.Model == QRCodeModel.Model1)
                bc = new InnerQRCodeMode1();
            else
                bc = new InnerQRCodeMode2();

            bc.ErrorLevel = co.ErrorLevel;
            bc.Version = co.Version;
            bc.Mask = co.Mask;
            bc.Connection = co.Connection;
            bc.ConnectionNo = co.ConnectionNumber;
            bc.Encoding = co.Encoding;
		    // Reads the base class's Mode, whose setter marks the engine stale, so a switch to
		    // Binary takes effect on the next rebuild.
		    bc.ForceBinaryMode = (Mode == BarEngine.EncodingMode.Binary);


		    return bc;
		}
	}
}
