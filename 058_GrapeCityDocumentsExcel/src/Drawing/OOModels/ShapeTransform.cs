/*
 * Holds a transform and transform data. Clone copies member-wise and then gives the copy its own
 * DeepClone of each non-null part, so the two never share either part. ShapeGeometry clones its
 * Transform through it.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeTransform
    {
        private ImageOptions transform;
        private ChartTitleOptions transformData;

        // Methods
        public ShapeTransform Clone()
        {
            ShapeTransform model = (ShapeTransform)base.MemberwiseClone();
            if (this.transform != null)
            {
                model.transform = this.transform.DeepClone();
            }
            if (this.transformData != null)
            {
                model.transformData = this.transformData.DeepClone();
            }
            return model;
        }

        // Properties
        public ImageOptions Transform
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

        public ChartTitleOptions TransformData
        {
            get
            {
                return this.transformData;
            }
            set
            {
                this.transformData= value;
            }
        }
    }
}
