/*
 * Has no fields, and Clone returns a MemberwiseClone of the same runtime type.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class PlaceholderOptions
	{
		public PlaceholderOptions Clone()
		{
			return (PlaceholderOptions)base.MemberwiseClone();
		}
	}
}
