/*
 * Builds a MicroQRCodeEngine from MicroQRCodeOptions. Error level, version, mask and code page are
 * copied when the engine is rebuilt after any change.
 */
using System;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MicroQRCodeRenderer : BarCodeRendererBase
	{
		public MicroQRCodeRenderer()
		{
			BarCodeOptionsBase option = new BarCodes.MicroQRCodeOptions();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
            BarCodes.MicroQRCodeOptions option = (BarCodes.MicroQRCodeOptions)Options;
            // The engine receives the code page number rather than an Encoding object.
            return new MicroQRCodeEngine()
            {
                ErrorLevel = option.ErrorLevel,
                Version = option.Version,
                Mask = option.Mask,
                EncodingCodePage = option.EncodingCodePage
            };
		}
	}
}
