namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Three separately settable brushes for top, bottom and side; an unset one stays null.
    /// </summary>
    internal class CornerRadii
    {
        private Brush2 top;
        private Brush2 bottom;
        private Brush2 side;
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
        public Brush2 Bottom
          {
            get
            {
                return this.bottom;
            }	
            set
            {
                this.bottom = value;
            }
        }
        public Brush2 Side
          {
            get
            {
                return this.side;
            }	
            set
            {
                this.side = value;
            }
        }
    }
}
