/*
 * Holds Start, Middle and End as three IntegerValue references behind get/set properties; no code
 * compares them, and any of them may be null until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class TriColor
    {
        private IntegerValue start;
        private IntegerValue middle;
        private IntegerValue end;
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
        public IntegerValue Middle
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
    }
}
