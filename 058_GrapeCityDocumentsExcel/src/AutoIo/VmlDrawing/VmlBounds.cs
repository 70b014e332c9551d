/*
 * Holds the four edges of a rectangle as raw strings with plain get/set properties and no parsing,
 * checks or defaults, so each edge reads null until it is assigned. VmlHeader.Rectangles holds a
 * list of these.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    class VmlBounds
    {
        /// <summary>
        /// The edges are text, not numbers. Nothing compares Left with Right or Top with Bottom, so
        /// an inverted or empty box is stored exactly as given.
        /// </summary>
        private string left;
        private string top;
        private string right;
        private string bottom;

        public string Left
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

        public string Top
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

        public string Right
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

        public string Bottom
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
    }
}
