/*
 * Carries one shape description as the geometry, on top of the shared base model.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoGeometryModel : OoModelBase
	{
		private ShapeDescription geometry;

		internal ShapeDescription Geometry
		{
			get => geometry;
			set => geometry = value;
		}
	}
}
