/*
 * Groups eight formatting objects of different types, each behind a get/set property over its own
 * private field. There is no constructor logic and there are no methods, so a new instance starts
 * with every member null and only reflects what callers assign; readers must check each property
 * for null before use.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ChartFormat2
    {
        /// <summary>
        /// Each field's type, not its name, tells what it holds: Format is an ErrorBarFormat, Data
        /// a ValueAxisFormat, Options a DataLabelsFormat and Axis a ShapeFormat5.
        /// </summary>
        private ErrorBarFormat format;
        private ValueAxisFormat data;
        private DataLabelsFormat options;
        private ShapeFormat5 axis;
        private ShapeAppearanceWrapper grid;
        private TextBodyWrapper2 legend;
        private ShapeAppearance marker;
        private ImageFormat title;
        public ErrorBarFormat Format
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
        public ValueAxisFormat Data
          {
            get
            {
                return this.data;
            }	
            set
            {
                this.data = value;
            }
        }
        public DataLabelsFormat Options
          {
            get
            {
                return this.options;
            }	
            set
            {
                this.options = value;
            }
        }
        public ShapeFormat5 Axis
          {
            get
            {
                return this.axis;
            }	
            set
            {
                this.axis = value;
            }
        }
        public ShapeAppearanceWrapper Grid
          {
            get
            {
                return this.grid;
            }	
            set
            {
                this.grid = value;
            }
        }
        public TextBodyWrapper2 Legend
          {
            get
            {
                return this.legend;
            }	
            set
            {
                this.legend = value;
            }
        }
        public ShapeAppearance Marker
          {
            get
            {
                return this.marker;
            }	
            set
            {
                this.marker = value;
            }
        }
        /// <summary>
        /// Title is typed ImageFormat and, like the other properties, is a plain reference with no
        /// change notification, so replacing it only affects later reads.
        /// </summary>
        public ImageFormat Title
          {
            get
            {
                return this.title;
            }	
            set
            {
                this.title = value;
            }
        }
    }
}
