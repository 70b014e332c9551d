/*
 * A layout made of origin, extent-box and margin offsets plus text metrics. Clone copies it
 * member-wise, then gives each non-null part its own copy, so original and copy share none of
 * them. ShapeChart, ShapeConnector and ShapeDefinition clone their Layout through it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeLayout
    {
        private ShapeOffset2 origin;
        private ShapeOffset2 extentBox;
        private ShapeOffset2 margin;
        private ShapeTextStyle metrics;

        // Methods
        public ShapeLayout Clone()
        {
            ShapeLayout model = (ShapeLayout)base.MemberwiseClone();
            if (this.origin != null)
            {
                model.origin = this.origin.Clone();
            }
            if (this.extentBox != null)
            {
                model.extentBox = this.extentBox.Clone();
            }
            if (this.margin != null)
            {
                model.margin = this.margin.Clone();
            }
            if (this.metrics != null)
            {
                // Metrics uses DeepClone. The three offsets use ShapeOffset2.Clone, which also
                // copies each offset's bounds.
                model.metrics = this.metrics.DeepClone();
            }
            return model;
        }

        // Properties
        public ShapeOffset2 Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                this.origin = value;
            }
        }

        public ShapeOffset2 ExtentBox
        {
            get
            {
                return this.extentBox;
            }
            set
            {
                this.extentBox = value;
            }
        }

        public ShapeOffset2 Margin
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

        public ShapeTextStyle Metrics
        {
            get
            {
                return this.metrics;
            }
            set
            {
                this.metrics = value;
            }
        }
    }
}
