/*
 * Four small holder classes each wrap one formatting object (FillFormat2, LineFormat, EffectFormat
 * or TextFormat2) behind a read/write property. Each property only stores and returns its backing
 * field.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class DrawingAnchorHolder
    {
        private FillFormat2 _anchor;

        public FillFormat2 Anchor
        {
            get => _anchor;
            set => _anchor = value;
        }

        /// <summary>
        /// The parameterless constructor sets nothing, so Anchor reads as null until a value is
        /// assigned. The other three holders behave the same way.
        /// </summary>
        public DrawingAnchorHolder()
        {
        }
    }

    internal class DrawingShapeHolder
    {
        private LineFormat _shape;

        public LineFormat Shape
        {
            get => _shape;
            set => _shape = value;
        }

        public DrawingShapeHolder()
        {
        }
    }

    internal class DrawingPictureHolder
    {
        private EffectFormat _picture;

        public EffectFormat Picture
        {
            get => _picture;
            set => _picture = value;
        }

        public DrawingPictureHolder()
        {
        }
    }

    internal class DrawingChartHolder
    {
        private TextFormat2 _chart;

        public TextFormat2 Chart
        {
            get => _chart;
            set => _chart = value;
        }

        public DrawingChartHolder()
        {
        }
    }
}
