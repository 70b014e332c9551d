/*
 * Holds Minimum and Maximum PercentValue slots as independent fields, stored exactly as given with
 * no ordering enforced between them. SeriesList keeps a read-only list of these.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class DataRange
    {
        private PercentValue minimum;

        private PercentValue maximum;

        public PercentValue Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                this.minimum = value;
            }
        }

        public PercentValue Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
            }
        }
    }
}
