/*
 * Ties a name to a header and a list of shape entries. The properties only store and return
 * references, so all three stay null until set. The header in turn carries a title, a description
 * and VmlBounds rectangles.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    using System.Collections.Generic;
    class VmlDrawingPart
    {
        private string name;
        /// <summary>
        /// The setter keeps the list reference it is handed. The read-only interface does not stop
        /// the code that built the list from changing it later.
        /// </summary>
        private IReadOnlyList<ShapeOptions> shapes;
        private VmlHeader header;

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

        public IReadOnlyList<ShapeOptions> Shapes
        {
            get
            {
                return this.shapes;
            }

            set
            {
                this.shapes = value;
            }
        }

        public VmlHeader Header
        {
            get
            {
                return this.header;
            }

            set
            {
                this.header = value;
            }
        }
    }
}
