/*
 * Holds a single ShapeGroup behind a get/set property; it adds no logic, and Geometry is null
 * until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class GeometryHolder
    {
        private ShapeGroup geometry;
        public ShapeGroup Geometry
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
    }
}
