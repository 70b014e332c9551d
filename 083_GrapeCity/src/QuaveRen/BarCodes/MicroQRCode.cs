/*
 * Micro QR wrapper. The constructor pairs it with MicroQRCodeOptions, and each rebuild creates a
 * MicroQrCode engine with the options' error level, version, mask and code page. Option changes
 * reach the engine only through such a rebuild.
 */
using GrapeCity.QuaveRen.BarCodes.GC.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
    internal class MicroQRCode : BarCodeBase
	{
        public MicroQRCode()
		{
			m_Options = new MicroQRCodeOptions();
			
			var options = (MicroQRCodeOptions)this.Options;
            options.SetNotify(this);
		}

        protected override InnerBarCodeBase OnCreateBarCode()
        {
            MicroQRCodeOptions co = (MicroQRCodeOptions)this.Options;
            MicroQrCode bc = new MicroQrCode();

            bc.ErrorLevel = co.ErrorLevel;
            bc.Version = co.Version;
            bc.Mask = co.Mask;
            bc.EncodingCodePage = co.EncodingCodePage;
            return bc;
        }
	}
}
