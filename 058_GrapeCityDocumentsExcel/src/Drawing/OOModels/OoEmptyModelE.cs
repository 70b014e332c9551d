/*
 * Stateless type whose Clone yields a separate memberwise copy of the object.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoEmptyModelE
	{
		public OoEmptyModelE Clone()
		{
			return (OoEmptyModelE)MemberwiseClone();
		}
	}
}
