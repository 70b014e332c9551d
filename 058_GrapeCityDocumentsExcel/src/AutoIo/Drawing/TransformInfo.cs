using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// The only data is a brush. ShapeTransform2.Position reads and writes it.
    /// </summary>
    internal class TransformInfo
    {
        private Brush2 transform;

        public Brush2 Transform
        {
            get
            {
                return this.transform;
            }
            set
            {
                this.transform = value;
            }
        }
    }
}
