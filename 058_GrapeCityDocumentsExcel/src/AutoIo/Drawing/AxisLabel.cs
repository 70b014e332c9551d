/*
 * Holds six settings as plain get/set properties over private fields: an IntegerValue, three
 * strings and two TextStyle3 values. No member validates, copies or derives anything, so each
 * property returns exactly what was last assigned and is null until set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class AxisLabel
    {
        private IntegerValue anchor;
        /// <summary>
        /// Label, Format and Unit are kept as raw strings, and nothing here parses or checks them,
        /// so any formatting rules belong to the code that reads them.
        /// </summary>
        private string label;
        private string format;
        private string unit;
        private TextStyle3 start;
        private TextStyle3 end;
        public IntegerValue Anchor
          {
            get
            {
                return this.anchor;
            }	
            set
            {
                this.anchor = value;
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
        public string Format
          {
            get
            {
                return this.format;
            }	
            set
            {
                this.format = value;
            }
        }
        public string Unit
          {
            get
            {
                return this.unit;
            }	
            set
            {
                this.unit = value;
            }
        }
        public TextStyle3 Start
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
        public TextStyle3 End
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
