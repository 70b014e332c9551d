/*
 * Links a group entry back to the anchored shape it stands for, plus a geometry, an identifier and
 * a chart. AnchoredShape.Clone sets either OneCellAnchor or TwoCellAnchor on a fresh reference.
 * OneCellAnchor.ToTwoCellAnchor clears OneCellAnchor and sets TwoCellAnchor on the existing one.
 * The class has no Clone, so copies of a ShapeGroup2 share it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeReference3
    {
        private ShapeGeometry geometry;
        private string identifier;
        private TwoCellAnchor twoCellAnchor;
        private OneCellAnchor oneCellAnchor;
        private ShapeChart chart;

        // Properties
        public ShapeGeometry Geometry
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

        /// <summary>
        /// Identifier is the one value AnchoredShape.Clone carries to the fresh reference it
        /// builds.
        /// </summary>
        public string Identifier
        {
            get
            {
                return this.identifier;
            }
            set
            {
                this.identifier = value;
            }
        }

        public TwoCellAnchor TwoCellAnchor
        {
            get
            {
                return this.twoCellAnchor;
            }
            set
            {
                this.twoCellAnchor = value;
            }
        }

        public OneCellAnchor OneCellAnchor
        {
            get
            {
                return this.oneCellAnchor;
            }
            set
            {
                this.oneCellAnchor = value;
            }
        }

        public ShapeChart Chart
        {
            get
            {
                return this.chart;
            }
            set
            {
                this.chart = value;
            }
        }
    }
}
