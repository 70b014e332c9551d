/*
 * Pairs a FlagOptions set of label switches with a ShapeItemList style reference. Both start null,
 * and the class copies neither.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ChartSeriesOptions4
    {
        private FlagOptions series;
        private ShapeItemList styleRef;

        // Properties
        public FlagOptions Series
        {
            get
            {
                return this.series;
            }
            set
            {
                this.series= value;
            }
        }

        public ShapeItemList StyleRef
        {
            get
            {
                return this.styleRef;
            }
            set
            {
                this.styleRef= value;
            }
        }
    }
}
