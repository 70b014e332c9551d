using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Three independent fill formats. ShapeStyle creates this object the first time Fill, Line or
    /// Effect is set.
    /// </summary>
    internal class ColorSet
    {
        private FillFormat fill;

        private FillFormat line;

        private FillFormat effect;

        public FillFormat Fill
        {
            get
            {
                return this.fill;
            }
            set
            {
                this.fill = value;
            }
        }

        public FillFormat Line
        {
            get
            {
                return this.line;
            }
            set
            {
                this.line = value;
            }
        }

        public FillFormat Effect
        {
            get
            {
                return this.effect;
            }
            set
            {
                this.effect = value;
            }
        }
    }
}
