namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Holds only left, top and right; there is no bottom member, so callers must not expect four
    /// sides.
    /// </summary>
    internal class Padding
    {
        private Brush2 left;
        private Brush2 top;
        private Brush2 right;
        public Brush2 Left
          {
            get
            {
                return this.left;
            }	
            set
            {
                this.left = value;
            }
        }
        public Brush2 Top
          {
            get
            {
                return this.top;
            }	
            set
            {
                this.top = value;
            }
        }
        public Brush2 Right
          {
            get
            {
                return this.right;
            }	
            set
            {
                this.right = value;
            }
        }
    }
}
