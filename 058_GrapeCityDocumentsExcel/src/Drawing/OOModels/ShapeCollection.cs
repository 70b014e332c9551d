/*
 * Holds the anchored shapes of a drawing and a list of ShapeGroup2 entries. Shapes has no setter
 * and rebuilds an empty list if its field is null, so its getter never returns null. Groups can be
 * replaced, even with null.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeCollection
    {
        private IList<AnchoredShape> shapes = new List<AnchoredShape>();
        private List<ShapeGroup2> groups = new List<ShapeGroup2>();

        // Properties
        public IList<AnchoredShape> Shapes
        {
            get
            {
                if (this.shapes == null)
                {
                    this.shapes = new List<AnchoredShape>();
                }
                return this.shapes;
            }
        }

        public List<ShapeGroup2> Groups
        {
            get
            {
                return this.groups;
            }
            set
            {
                this.groups = value;
            }
        }
    }
}
