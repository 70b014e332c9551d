/*
 * Carries one shape effect options object on top of the shared base model.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoEffectModel : OoModelBase
	{
		private ShapeEffectOptions effect;
		public ShapeEffectOptions Effect
		{
			get => effect;
			set => effect = value;
		}
	}
}
