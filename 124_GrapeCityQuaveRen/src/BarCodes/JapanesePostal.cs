/*
 * Creates an InnerYubin with ASCII encoding; no options object is attached, so Options stays null.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class JapanesePostal : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerYubin = new InnerYubin();
			innerYubin.Encoding = Encoding.ASCII;
			return innerYubin;
		}
	}
}
