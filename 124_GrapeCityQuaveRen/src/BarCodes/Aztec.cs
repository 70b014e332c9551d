/*
 * Builds an Aztec symbol encoder: the constructor attaches an AztecOptions, and every rebuild
 * copies its error correction, layers and encoding into a new InnerAztec.
 */
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.BarCodes.GC.BarCodes;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class Aztec : BarCodeBase
	{
		public Aztec()
		{
			var aztecOptions = new AztecOptions();
			aztecOptions.SetNotify(this);
			m_Options = aztecOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var options = (AztecOptions) Options;
			return new InnerAztec
			{
				ErrorCorrection = options.ErrorCorrection,
				Layers = options.Layers,
				Encoding = options.Encoding
			};
		}
	}
}
