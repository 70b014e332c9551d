/*
 * Wraps one ShapeDefinition. ShapeGroup2 keeps it as Container, and it has no Clone, so cloned
 * groups share it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeWrapper
    {
        private ShapeDefinition shape;

        // Properties
        public ShapeDefinition Shape
        {
            get
            {
                return this.shape;
            }
            set
            {
                this.shape= value;
            }
        }
    }
}
