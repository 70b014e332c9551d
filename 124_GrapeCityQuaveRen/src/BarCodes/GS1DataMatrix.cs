/*
 * Builds an InnerGS1DataMatrixMode from the same DataMatrixOptions the plain Data Matrix class
 * uses, copying symbol sizes, encoding mode, ECC mode, structured-append fields and encoding.
 * Unlike that class, the created type never depends on EccMode, which is only passed along as a
 * property.
 */
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class GS1DataMatrix : BarCodeBase
	{
		public GS1DataMatrix()
		{
			var dataMatrixOptions = new DataMatrixOptions();
			dataMatrixOptions.SetNotify(this);
			m_Options = dataMatrixOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var dataMatrixOptions = (DataMatrixOptions) Options;
			return new InnerGS1DataMatrixMode
			{
				Ecc200SymbolSize = dataMatrixOptions.Ecc200SymbolSize,
				Ecc000_140SymbolSize = dataMatrixOptions.Ecc000_140SymbolSize,
				Ecc200EncodingMode = dataMatrixOptions.Ecc200EncodingMode,
				EccMode = dataMatrixOptions.EccMode,
				FileIdentifier = dataMatrixOptions.FileIdentifier,
				StructuredAppend = dataMatrixOptions.StructuredAppend,
				StructureNumber = dataMatrixOptions.StructureNumber,
				Encoding = dataMatrixOptions.Encoding
			};
		}
	}
}
