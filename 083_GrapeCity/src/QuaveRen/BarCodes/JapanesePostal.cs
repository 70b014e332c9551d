/*
 * Wrapper with no options object. Each rebuild creates an InnerYubin engine with ASCII encoding.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class JapanesePostal : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			InnerYubin bc = new InnerYubin();
			bc.Encoding = Encoding.ASCII;
			return bc;
		}
	}
}
