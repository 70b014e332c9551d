using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Exposes a series and a value format through holders created on first write, so a set that is
    /// only ever read allocates nothing.
    /// </summary>
    internal class SeriesLinkSet
    {
        private SeriesHolder seriesHolder;
        private ValueFormatHolder valueFormatHolder;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public Series SeriesRef
        {
            // Returns null both when no holder exists yet and when the holder's series is null.
            get { return this.seriesHolder?.Series; }
            set
            {
                // Even setting null creates the holder, so after any write the holder exists
                // though the value may be null.
                if (this.seriesHolder == null)
                {
                    this.seriesHolder = new SeriesHolder();
                }
                this.seriesHolder.Series = value;
            }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DocumentStyles ValueFormatRef
        {
            // As with SeriesRef, returns null until the first write and does not create the
            // holder.
            get { return this.valueFormatHolder?.ValueFormat; }
            set
            {
                if (this.valueFormatHolder == null)
                {
                    this.valueFormatHolder = new ValueFormatHolder();
                }
                this.valueFormatHolder.ValueFormat = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesLinkSet"/> class.
        /// </summary>
        public SeriesLinkSet()
        {
        }
    }
}
