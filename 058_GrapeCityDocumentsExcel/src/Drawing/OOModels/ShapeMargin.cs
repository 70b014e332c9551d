/*
 * Holds a margin and margin data. Clone copies member-wise and then gives the copy its own
 * DeepClone of each non-null part. GroupedShape clones its Margin through it, and AnchoredShape's
 * debugger text falls back to the caption in Margin.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeMargin
    {
        private ImageOptions margin;
        private ChartLegendOptions marginData;

        // Methods
        public ShapeMargin Clone()
        {
            ShapeMargin model = (ShapeMargin)base.MemberwiseClone();
            if (this.margin != null)
            {
                model.margin = this.margin.DeepClone();
            }
            if (this.marginData != null)
            {
                model.marginData = this.marginData.DeepClone();
            }
            return model;
        }

        // Properties
        public ImageOptions Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }

        public ChartLegendOptions MarginData
        {
            get
            {
                return this.marginData;
            }
            set
            {
                this.marginData= value;
            }
        }
    }
}
