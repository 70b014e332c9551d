/*
 * Holds chart series shadow options, and the constructor sets ClassId to a fixed identifier
 * string.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoShadowModel : OoModelBase
	{
		private ChartSeriesOptions3 shadow;
		public OoShadowModel()
		{
			ClassId = "{91240B29-F687-4F45-9708-019B960494DF}";
		}

		public ChartSeriesOptions3 Shadow
		{
			get => shadow;
			set => shadow = value;
		}
	}
}
