namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Wrapper that only carries a FillFormat; Color may be null.
    /// </summary>
    internal class ColorHolder2
    {
        private FillFormat color;
        public FillFormat Color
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
