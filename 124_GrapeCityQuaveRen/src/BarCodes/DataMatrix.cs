/*
 * Builds a Data Matrix encoder whose class depends on the ECC mode in DataMatrixOptions: ECC200
 * gives InnerDataMatrix200, and any other mode gives InnerDataMatrix140.
 */
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class DataMatrix : BarCodeBase
	{
		public DataMatrix()
		{
			var dataMatrixOptions = new DataMatrixOptions();
			dataMatrixOptions.SetNotify(this);
			m_Options = dataMatrixOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var options = (DataMatrixOptions) Options;
			InnerDataMatrix innerDataMatrix;
			// Both symbol sizes and the ECC200 encoding mode are copied whichever class is chosen,
			// so switching EccMode keeps the other settings.
			if (options.EccMode == DataMatrixEccMode.ECC200)
			{
				innerDataMatrix = new InnerDataMatrix200();
			}
			else
			{
				innerDataMatrix = new InnerDataMatrix140();
			}
			innerDataMatrix.Ecc200SymbolSize = options.Ecc200SymbolSize;
			innerDataMatrix.Ecc000_140SymbolSize = options.Ecc000_140SymbolSize;
			innerDataMatrix.Ecc200EncodingMode = options.Ecc200EncodingMode;
			innerDataMatrix.EccMode = options.EccMode;
			innerDataMatrix.FileIdentifier = options.FileIdentifier;
			innerDataMatrix.StructuredAppend = options.StructuredAppend;
			innerDataMatrix.StructureNumber = options.StructureNumber;
			innerDataMatrix.Encoding = options.Encoding;
			return innerDataMatrix;
		}
	}
}
