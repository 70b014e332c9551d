/*
 * Holds optional X and Y coordinates, a text value and an optional integer index for a chart item;
 * ChartBorder keeps one as Position and ChartElement keeps one as Layout.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartPosition
    {
        /// <summary>
        /// Every number here is nullable, so a coordinate that was never set reads back as null
        /// rather than zero.
        /// </summary>
        public double? X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
        public double? Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
        public int? Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        private double? x;

        private string text;

        private double? y;

        private int? index;
    }
}
