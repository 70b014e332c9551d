/*
 * Abstract base of the shape classes; each subclass reports its kind through the abstract Type
 * property.
 */
namespace DataVisualization
{
    public abstract class Shape:IShape
    {
        public abstract ShapeType Type { get; }

        protected Shape() { }

    }

}
