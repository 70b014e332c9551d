namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Holds one IntegerValue; a null Info and a null LegendInfo are separate states a reader may
    /// need to tell apart.
    /// </summary>
    internal class LegendInfo
    {
        private IntegerValue info;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public IntegerValue Info
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendInfo"/> class.
        /// </summary>
        public LegendInfo()
        {
        }
    }
}
