/*
 * Carries one text string on top of the shared base model.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoTextModel : OoModelBase
	{
		private string text;
		public string Text
		{
			get => text;
			set => text = value;
		}
	}
}
