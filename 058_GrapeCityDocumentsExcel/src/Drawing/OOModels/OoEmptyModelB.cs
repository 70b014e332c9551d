/*
 * Stateless type; Clone returns a separate memberwise copy of the object.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoEmptyModelB
	{
		public OoEmptyModelB Clone()
		{
			return (OoEmptyModelB)MemberwiseClone();
		}
	}
}
