/*
 * Builds a DataMatrix engine from DataMatrixOptions. The ECC mode picks the engine class, and
 * every option, including the options' own encoding, is then copied to it.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class DataMatrixRenderer : BarCodeRendererBase
	{
		public DataMatrixRenderer()
		{
			BarCodeOptionsBase option = new BarCodes.DataMatrixOptions();
            option.SetNotify(this);
			this.barCodeOptions = option;
		}

		protected override BarcodeBase CreateEngine()
		{
            BarCodes.DataMatrixOptions option = (BarCodes.DataMatrixOptions)Options;
			DataMatrixSymbol qr;
			// Any EccMode other than ECC200 selects the ECC 000-140 engine. Both symbol-size
			// settings are copied whichever engine is chosen.
			if (option.EccMode != BarCodes.DataMatrixEccMode.ECC200)
				qr = new DataMatrixEcc000140Barcode();
			else
				qr = new DataMatrixEncoder();

			qr.Ecc200SymbolSize = option.Ecc200SymbolSize;
			qr.Ecc000_140SymbolSize = option.Ecc000_140SymbolSize;
			qr.Ecc200EncodingMode = option.Ecc200EncodingMode;
			qr.EccMode = option.EccMode;
			qr.FileIdentifier = option.FileIdentifier;
			qr.StructuredAppend = option.StructuredAppend;
			qr.StructureNumber = option.StructureNumber;
            qr.Encoding = option.Encoding;
			return qr;
		}
	}
}
