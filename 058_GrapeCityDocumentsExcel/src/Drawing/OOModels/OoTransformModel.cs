/*
 * Carries one shape name info object as the transform on the base model.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoTransformModel : OoModelBase
	{
		private ShapeNameInfo transform;

		internal ShapeNameInfo Transform
		{
			get => transform;
			set => transform = value;
		}
	}
}
