/*
 * Carries one chart series options object as the fill on the base model.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoFillModel : OoModelBase
	{
		private ChartSeriesOptions2 fill;
		public ChartSeriesOptions2 Fill
		{
			get => fill;
			set => fill = value;
		}
	}
}
