/*
 * Builds an InnerMaxiCode whose only setting taken from MaxiCodeOptions is Mode, copied anew on
 * each rebuild.
 */
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.BarCodes.GC.BarCodes;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MaxiCode : BarCodeBase
	{
		public MaxiCode()
		{
			var maxiCodeOptions = new MaxiCodeOptions();
			maxiCodeOptions.SetNotify(this);
			m_Options = maxiCodeOptions;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var maxiCodeOptions = (MaxiCodeOptions) Options;
			return new InnerMaxiCode
			{
				Mode = maxiCodeOptions.Mode
			};
		}
	}
}
