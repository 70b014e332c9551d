/*
 * Marks the banded list's detail section; adds nothing to ReportBand.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class DetailBand:ReportBand
	{
		public DetailBand()
		{
		}
	}
}
