/*
 * Makes a Data Matrix barcode object whose inner encoder is chosen and configured from a
 * DataMatrixOptions object. That object is created in the constructor and reports changes back
 * here. Each OnCreateBarCode call reads the current option values into a new encoder.
 */
using GrapeCity.QuaveRen.Common;
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class DataMatrix: BarCodeBase
	{
		public DataMatrix()
		{
			var options = new DataMatrixOptions();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var optionsBase = ((DataMatrixOptions)Options);

			// Any ECC mode other than ECC200 selects the 140 encoder. Both encoders are handled as
			// InnerDataMatrix, so the settings below apply to either one.
			InnerDataMatrix barcode = (optionsBase.EccMode != DataMatrixEccMode.ECC200) ? (InnerDataMatrix) new InnerDataMatrix140() : new InnerDataMatrix200();
			// Both symbol sizes are copied whichever mode was chosen.
			barcode.Ecc200SymbolSize = optionsBase.Ecc200SymbolSize;
			barcode.Ecc000_140SymbolSize = optionsBase.Ecc000_140SymbolSize;
			barcode.Ecc200EncodingMode = optionsBase.Ecc200EncodingMode;
			barcode.EccMode = optionsBase.EccMode;
			barcode.FileIdentifier = optionsBase.FileIdentifier;
			barcode.StructuredAppend = optionsBase.StructuredAppend;
			barcode.StructureNumber = optionsBase.StructureNumber;
			barcode.Encoding = optionsBase.Encoding;
			return barcode;
		}

	}
}
