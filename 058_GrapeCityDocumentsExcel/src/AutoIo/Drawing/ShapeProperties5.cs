/*
 * Bundles fourteen settings into get/set properties over private fields: six strings, an
 * IntegerValue, a PercentValue, a ShapeProperties3, four LabelText2 values and a RefText. No
 * member computes, validates or copies anything, so each returns the last assigned reference and
 * starts as null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShapeProperties5
    {
        /// <summary>
        /// Name, Label, Description, Title, Subtitle and Caption are independent strings; nothing
        /// ties one to another or falls back from one to the next when a value is missing.
        /// </summary>
        private string name;
        private string label;
        /// <summary>
        /// Geometry is an IntegerValue and Border a PercentValue; go by these declared types, not
        /// the property names, when deciding what to assign.
        /// </summary>
        private IntegerValue geometry;
        private string description;
        private string title;
        private string subtitle;
        private string caption;
        private PercentValue border;
        /// <summary>
        /// Font holds a ShapeProperties3, the same class that SheetElement stores in Fill, so both
        /// end up sharing one instance if a caller assigns them that way.
        /// </summary>
        private ShapeProperties3 font;
        /// <summary>
        /// Top, Left, Width and Height all use LabelText2 and are stored separately; the class does
        /// not require Width or Height to be set when Top or Left is.
        /// </summary>
        private LabelText2 top;
        private LabelText2 left;
        private LabelText2 width;
        private LabelText2 height;
        private RefText margin;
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
        public IntegerValue Geometry
          {
            get
            {
                return this.geometry;
            }	
            set
            {
                this.geometry = value;
            }
        }
        public string Description
          {
            get
            {
                return this.description;
            }	
            set
            {
                this.description = value;
            }
        }
        public string Title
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
        public string Subtitle
          {
            get
            {
                return this.subtitle;
            }	
            set
            {
                this.subtitle = value;
            }
        }
        public string Caption
          {
            get
            {
                return this.caption;
            }	
            set
            {
                this.caption = value;
            }
        }
        public PercentValue Border
          {
            get
            {
                return this.border;
            }	
            set
            {
                this.border = value;
            }
        }
        public ShapeProperties3 Font
          {
            get
            {
                return this.font;
            }	
            set
            {
                this.font = value;
            }
        }
        public LabelText2 Top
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
        public LabelText2 Left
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
        public LabelText2 Width
          {
            get
            {
                return this.width;
            }	
            set
            {
                this.width = value;
            }
        }
        public LabelText2 Height
          {
            get
            {
                return this.height;
            }	
            set
            {
                this.height = value;
            }
        }
        public RefText Margin
          {
            get
            {
                return this.margin;
            }	
            set
            {
                this.margin = value;
            }
        }
    }
}
