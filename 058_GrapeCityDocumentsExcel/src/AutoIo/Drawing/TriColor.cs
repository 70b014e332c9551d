namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Three-point colour set of start, middle and end; a null Middle is allowed and is not filled
    /// in here.
    /// </summary>
    internal class TriColor
    {
        private Brush2 start;
        private Brush2 middle;
        private Brush2 end;
        public Brush2 Start
          {
            get
            {
                return this.start;
            }	
            set
            {
                this.start = value;
            }
        }
        public Brush2 Middle
          {
            get
            {
                return this.middle;
            }	
            set
            {
                this.middle = value;
            }
        }
        public Brush2 End
          {
            get
            {
                return this.end;
            }	
            set
            {
                this.end = value;
            }
        }
    }
}
