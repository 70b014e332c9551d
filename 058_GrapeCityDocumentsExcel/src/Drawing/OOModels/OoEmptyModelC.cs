/*
 * Stateless type whose Clone gives back a fresh memberwise copy.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoEmptyModelC
	{
		public OoEmptyModelC Clone()
		{
			return (OoEmptyModelC)MemberwiseClone();
		}
	}
}
