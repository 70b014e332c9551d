namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Segment with start and end brushes and a label; nothing here checks that Start and End are
    /// both set.
    /// </summary>
    internal class Segment
    {
        private Brush2 start;
        private Brush2 end;
        private string label;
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
        public string Label
          {
            get
            {
                return this.label;
            }	
            set
            {
                this.label = value;
            }
        }
    }
}
