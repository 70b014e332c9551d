/*
 * Builds a MicroQrCode from MicroQRCodeOptions, copying error level, version, mask and code page
 * number; unlike the QR classes, it sets no binary-mode flag from Mode.
 */
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.BarCodes.GC.BarCodes;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MicroQRCode : BarCodeBase
	{
		public MicroQRCode()
		{
			var microQRCodeOptions = new MicroQRCodeOptions();
			microQRCodeOptions.SetNotify(this);
			m_Options = microQRCodeOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var option = (MicroQRCodeOptions) Options;
			return new MicroQrCode
			{
				ErrorLevel = option.ErrorLevel,
				Version = option.Version,
				Mask = option.Mask,
				EncodingCodePage = option.EncodingCodePage
			};
		}
	}
}
