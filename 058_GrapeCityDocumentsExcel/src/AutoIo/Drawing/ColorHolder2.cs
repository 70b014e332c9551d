namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Wrapper that only carries a PercentValue; Color may be null.
    /// </summary>
    internal class ColorHolder2
    {
        private PercentValue color;
        public PercentValue Color
          {
            get
            {
                return this.color;
            }	
            set
            {
                this.color = value;
            }
        }
    }
}
