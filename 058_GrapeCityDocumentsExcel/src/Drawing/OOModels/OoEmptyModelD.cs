/*
 * Stateless type; Clone returns a new memberwise copy of the object.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoEmptyModelD
	{
		public OoEmptyModelD Clone()
		{
			return (OoEmptyModelD)MemberwiseClone();
		}
	}
}
