/*
 * Collects nine settings: three IntegerValue values named Top, Bottom and Right, a name string,
 * two Segment objects, two PartFormats and an OptionGroup. Every member is a plain get/set
 * property over a private field, so the class enforces no relationship between them and each stays
 * null until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class PlotArea
    {
        private IntegerValue top;
        private IntegerValue bottom;
        private IntegerValue right;
        private string name;
        /// <summary>
        /// Series and Secondary are both Segment objects, each with its own Start, End and Label;
        /// nothing here compares the two or checks Start against End in either.
        /// </summary>
        private Segment series;
        private Segment secondary;
        /// <summary>
        /// Primary and Labels share the PartFormats type but are stored separately, so setting one
        /// leaves the other unchanged.
        /// </summary>
        private PartFormats primary;
        private PartFormats labels;
        private OptionGroup layout;
        public IntegerValue Top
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
        public IntegerValue Bottom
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
        public IntegerValue Right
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
        public string Name
          {
            get
            {
                return this.name;
            }	
            set
            {
                this.name = value;
            }
        }
        public Segment Series
          {
            get
            {
                return this.series;
            }	
            set
            {
                this.series = value;
            }
        }
        public Segment Secondary
          {
            get
            {
                return this.secondary;
            }	
            set
            {
                this.secondary = value;
            }
        }
        public PartFormats Primary
          {
            get
            {
                return this.primary;
            }	
            set
            {
                this.primary = value;
            }
        }
        public PartFormats Labels
          {
            get
            {
                return this.labels;
            }	
            set
            {
                this.labels = value;
            }
        }
        public OptionGroup Layout
          {
            get
            {
                return this.layout;
            }	
            set
            {
                this.layout = value;
            }
        }
    }
}
