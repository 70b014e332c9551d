/*
 * A floor-derived chart element with an extra layout setting; Clone goes through the base copy,
 * which does not create a new layout setting.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartTrendline : ChartFloor
	{
		private OoIntSettingD layout = new OoIntSettingD();

		public OoIntSettingD Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}

		public new ChartTrendline Clone()
		{
			return (ChartTrendline)base.Clone();
		}
	}
}
