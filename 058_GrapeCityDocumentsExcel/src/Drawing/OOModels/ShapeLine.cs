/*
 * Holds a line and a line body. Clone makes a member-wise copy and gives it its own DeepClone of
 * each non-null part. ShapeConnector.Clone uses it for its Line.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeLine
    {
        private ImageOptions line;
        private ChartOptions2 lineBody;

        // Methods
        public ShapeLine Clone()
        {
            ShapeLine model = (ShapeLine)base.MemberwiseClone();
            if (this.line != null)
            {
                model.line = this.line.DeepClone();
            }
            if (this.lineBody != null)
            {
                model.lineBody = this.lineBody.DeepClone();
            }
            return model;
        }

        // Properties
        public ImageOptions Line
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

        public ChartOptions2 LineBody
        {
            get
            {
                return this.lineBody;
            }
            set
            {
               this .lineBody = value;
            }
        }
    }
}
