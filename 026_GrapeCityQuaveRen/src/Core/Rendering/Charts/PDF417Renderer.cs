/*
 * Builds a Pdf417Encoder3 engine from PDF417Options. Error level, column, row, type and encoding
 * are copied each time the engine is rebuilt.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class PDF417Renderer : BarCodeRendererBase
	{

		public PDF417Renderer()
		{
			BarCodeOptionsBase option = new BarCodes.PDF417Options();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
			// Options is cast once per property; each cast reads the same options object.
			return new Pdf417Encoder3()
			{
				ErrorLevel = ((BarCodes.PDF417Options)Options).ErrorLevel,
				Col = ((BarCodes.PDF417Options)Options).Column,
				Row = ((BarCodes.PDF417Options)Options).Row,
				Type = ((BarCodes.PDF417Options)Options).Type,
                Encoding = ((BarCodes.PDF417Options)Options).Encoding
			};
		}
	}
}
