/*
 * Groups the settings of one chart element: a nullable enabled flag, a title, an optional weight,
 * a ChartPosition layout and a ChartBorder. ChartNode holds one as its Series, so the chart
 * classes nest from ChartSpace through ChartNode and ChartElement down to ChartBorder and
 * ChartPosition.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartElement
    {
        /// <summary>
        /// Nullable, so an unset flag (null) stays distinct from an explicit false.
        /// </summary>
        public bool? Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        public double? Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
            }
        }
        public ChartPosition Layout
        {
            get
            {
                return this.layout;
            }
            set
            {
                this.layout = value;
            }
        }
        public ChartBorder Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
        }

        private bool? enabled;

        private string title;

        private double? weight;

        private ChartPosition layout;

        private ChartBorder border;
    }
}
