/*
 * Wraps a ChartElementFormat as the chart area: Font and Format pass through, Parent wraps the
 * model's Context as a chart, and RoundedCorners reads and writes UseDefault.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartAreaImpl : ExtensionFactory, IChartArea
    {
        ChartElementFormat ChartAreaObj => owner as ChartElementFormat;

        public IFontFormat Font => ChartAreaObj.Font;

        public IChartFormat Format => ChartAreaObj.ChartFormat;

        public IChart Parent => GetOrCreateExtension<ChartImpl>(ChartAreaObj.Context);

        public bool RoundedCorners 
        {
            get => ChartAreaObj.UseDefault;
            set => ChartAreaObj.UseDefault = value;
        }
    }
}
