/*
 * Holds an effect base and an effect body. Clone copies the object member-wise and then gives the
 * copy its own DeepClone of each part that is not null, so the two share neither part. ShapeChart
 * clones its Effect through it.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeEffect
    {
        private ImageOptions effectBase;
        private ChartAxisOptions effectBody;

        // Methods
        public ShapeEffect Clone()
        {
            ShapeEffect model = (ShapeEffect)base.MemberwiseClone();
            // A null part stays null in the copy.
            if (this.effectBase != null)
            {
                model.effectBase = this.effectBase.DeepClone();
            }
            if (this.effectBody != null)
            {
                model.effectBody = this.effectBody.DeepClone();
            }
            return model;
        }

        // Properties
        public ImageOptions EffectBase
        {
            get
            {
                return this.effectBase;
            }
            set
            {
                this.effectBase = value;
            }
        }

        public ChartAxisOptions EffectBody
        {
            get
            {
                return this.effectBody;
            }
            set
            {
                this.effectBody= value;
            }
        }
    }
}
