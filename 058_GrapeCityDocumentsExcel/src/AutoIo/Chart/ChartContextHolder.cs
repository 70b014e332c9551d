/*
 * Keeps one SeriesAxisModel reference that callers read and replace through a single property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{

    internal class ChartContextHolder
    {

        private SeriesAxisModel currentChart;

        public SeriesAxisModel CurrentChart
        {
            get
            {
                return this.currentChart;
            }
            set
            {
                // Stores any value, null included, without checks, replacing whatever was held
                // before.
                this.currentChart = value;
            }
        }
    }
}
