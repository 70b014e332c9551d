namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Holds a point array and a colour; Offset and Scale change the points in place, and a clone
    /// holds its own copy of the array.
    /// </summary>
    internal class ShapeSetScaler : DrawingElement
    {
        public DoublePoint[] Shapes;

        public Color2 Context;

        public ShapeSetScaler(DoublePoint[] points, Color2 color) : base(false)
        {
            Shapes = points;
            Context = color;
        }

        public override DrawingElement Clone()
        {
            return new ShapeSetScaler(Shapes == null ? null : (DoublePoint[])Shapes.Clone(), Context);
        }

        protected override void Offset(double dx, double dy)
        {
            for (int index = 0; index < Shapes.Length; index++)
            {
                Shapes[index].Translate(dx, dy);
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            for (int index = 0; index < Shapes.Length; index++)
            {
                Shapes[index].Scale(scaleX, scaleY);
            }
        }
    }
}
