/*
 * Pairs a nullable visibility flag with a ChartElement; ChartSpace uses one as its Title, and both
 * members may be null since nothing here sets defaults.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartNode
    {
        public bool? Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }
        public ChartElement Series
        {
            get
            {
                return this.series;
            }
            set
            {
                this.series = value;
            }
        }

        private bool? visible;

        private ChartElement series;
    }
}
