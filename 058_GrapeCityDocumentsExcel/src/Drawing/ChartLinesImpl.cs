/*
 * Wraps a ChartLines model such as a group's series, high-low or drop lines, exposing its Format
 * and forwarding Delete.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartLinesImpl : ExtensionFactory, IChartLines
    {
        ChartLines ChartLinesObj
        {
            get => owner as ChartLines;
            set => owner = value;
        }
        public IChartFormat Format => ChartLinesObj.Format;

        public void Delete()
        {
            ChartLinesObj.Delete();
        }
    }
}
