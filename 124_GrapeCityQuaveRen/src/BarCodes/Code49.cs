/*
 * Builds an InnerCode49 from Code49Options, copying Grouping and Group (as GroupNo) on each
 * rebuild, with the encoding fixed to ASCII.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class Code49 : BarCodeBase
	{
		public Code49()
		{
			var code49Options = new Code49Options();
			code49Options.SetNotify(this);
			m_Options = code49Options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerCode = new InnerCode49();
			var code49Options = (Code49Options) Options;
			innerCode.Grouping = code49Options.Grouping;
			innerCode.GroupNo = code49Options.Group;
			innerCode.Encoding = Encoding.ASCII;
			return innerCode;
		}
	}
}
