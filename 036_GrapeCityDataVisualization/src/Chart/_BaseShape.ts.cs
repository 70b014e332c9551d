/*
 * Common base for shapes. Subclasses must supply type, _contains, equalsWith and clone, while
 * stroke hit testing and intersection default to false and _support to a zero vector.
 * queryInterface returns this for "shape" and "shape-behavior" and null for any other name.
 */
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseShape : IShape, IShapeBehavior
    {
        protected _BaseShape()
        {
        }

        public abstract bool _contains(IPoint point);

        public virtual bool _containsInStroke(IPoint point)
        {
            return false;
        }

        public virtual bool _intersectsWith(IShape other)
        {
            return false;
        }

        public abstract string type { get; }

        protected Vector2d _support(Vector2d d)
        {
            return new Vector2d(0, 0);
        }

        public virtual IQueryInterface queryInterface(string name)
        {
            if (name == "shape" || name == "shape-behavior")
            {
                return this;
            }

            return null;
        }

        public abstract bool equalsWith(IShape other);

        public abstract IShape clone();
    }
}
