/*
 * Wraps a ChartUpDownBars model as IChartBars; Format comes from the model's Extension, Parent
 * wraps the model's Series as a chart group, and Delete forwards to the model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartBarsImpl : ExtensionFactory, IChartBars
    {
		ChartUpDownBars ChartBarsObj
        { 
			get => owner as ChartUpDownBars;
			set => owner = value;
        }

		public IChartFormat Format => ChartBarsObj.Extension;

		public IChartGroup Parent => GetOrCreateExtension<ChartGroupImpl>(ChartBarsObj.Series);

		public void Delete()
		{
			ChartBarsObj.Delete();
		}
	}
}
