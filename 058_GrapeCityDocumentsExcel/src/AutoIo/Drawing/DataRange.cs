using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// A pair of fill formats held together as one entry of a SeriesList. Either end may be null.
    /// </summary>
    internal class DataRange
    {
        private FillFormat minimum;

        private FillFormat maximum;

        public FillFormat Minimum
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

        public FillFormat Maximum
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
