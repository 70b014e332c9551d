/*
 * Ties together a name, a ShapeAnchor2, a ShapeProperties3, an ElementFormat, a PlotArea and an
 * OptionGroup as get/set properties. The ElementFormat and PlotArea members lead into the larger
 * trees defined alongside it, down to ThreeColorScheme, CornerRadii, Padding and Segment, so this
 * object is a root from which callers reach most of the other types here.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class SheetElement
    {
        private string name;
        private ShapeAnchor2 layout;
        private ShapeProperties3 fill;
        private ElementFormat legend;
        /// <summary>
        /// The property named Axis holds a whole PlotArea and Legend holds an ElementFormat; use
        /// the declared types when navigating.
        /// </summary>
        private PlotArea axis;
        private OptionGroup plot;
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
        public ShapeAnchor2 Layout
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
        public ShapeProperties3 Fill
          {
            get
            {
                return this.fill;
            }	
            set
            {
                this.fill = value;
            }
        }
        public ElementFormat Legend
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
        public PlotArea Axis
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
        public OptionGroup Plot
          {
            get
            {
                return this.plot;
            }	
            set
            {
                this.plot = value;
            }
        }
    }
}
