/*
 * Holds a Start and an End IntegerValue plus a Label string as plain get/set properties; no check
 * relates Start to End, so a reader cannot assume they are ordered or both present.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class Segment
    {
        private IntegerValue start;
        private IntegerValue end;
        private string label;
        public IntegerValue Start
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
        public IntegerValue End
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
