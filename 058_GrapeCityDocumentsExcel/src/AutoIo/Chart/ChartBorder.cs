/*
 * Holds a chart border's style text, an optional width and a ChartPosition as plain mutable state
 * with no checks; ChartElement refers to one through its Border property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartBorder
    {
        public string Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }
        /// <summary>
        /// Null means no width was given; a set value is stored as is, with no range check.
        /// </summary>
        public double? Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }
        public ChartPosition Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        private string style;

        private double? width;

        private ChartPosition position;
    }
}
