/*
 * Joins a ChartModel body, a ChartNode title and a drawing MetadataGroup shape into one object;
 * the title leads down through ChartNode and ChartElement to ChartBorder and ChartPosition.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartSpace
    {
        public ChartModel Body
        {
            get
            {
                return this.body;
            }
            set
            {
                this.body = value;
            }
        }
        public ChartNode Title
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
        /// <summary>
        /// Written with its full namespace because the type lives in the Drawing namespace, not in
        /// Chart.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataGroup Shape
        {
            get
            {
                return this.shape;
            }
            set
            {
                this.shape = value;
            }
        }

        private ChartModel body;

        private ChartNode title;

        private GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataGroup shape;
    }
}
