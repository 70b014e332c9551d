/*
 * Holds ten ChartElementOptions layers and a style reference, each set on its own and each
 * possibly null. Clone starts from a member-wise copy. It then replaces every non-null layer and
 * the style reference with its own clone, so the copy shares none of these eleven objects directly
 * with the original; a null one stays null. The class has no value fields, so these eleven steps
 * are the whole of the copy.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeStyleSet
    {
        /// <summary>
        /// The ten layers are separate fields with no array or index. Adding or removing a layer
        /// means changing the field, its property and its step in Clone together.
        /// </summary>
        private ChartElementOptions layer1;
        private ChartElementOptions layer2;
        private ChartElementOptions layer3;
        private ChartElementOptions layer4;
        private ChartElementOptions layer5;
        private ChartElementOptions layer6;
        private ChartElementOptions layer7;
        private ChartElementOptions layer8;
        private ChartElementOptions layer9;
        private ChartElementOptions layer10;
        private ShapeItemList styleRef;

        // Methods
        public ShapeStyleSet Clone()
        {
            // The member-wise copy first points at the same eleven objects as the original; each
            // step below replaces one of them.
            ShapeStyleSet model = (ShapeStyleSet)base.MemberwiseClone();
            if (this.layer1 != null)
            {
                model.layer1 = this.layer1.Clone();
            }
            if (this.layer2 != null)
            {
                model.layer2 = this.layer2.Clone();
            }
            if (this.layer3 != null)
            {
                model.layer3 = this.layer3.Clone();
            }
            if (this.layer4 != null)
            {
                model.layer4 = this.layer4.Clone();
            }
            if (this.layer5 != null)
            {
                model.layer5 = this.layer5.Clone();
            }
            if (this.layer6 != null)
            {
                model.layer6 = this.layer6.Clone();
            }
            if (this.layer7 != null)
            {
                model.layer7 = this.layer7.Clone();
            }
            if (this.layer8 != null)
            {
                model.layer8 = this.layer8.Clone();
            }
            if (this.layer9 != null)
            {
                model.layer9 = this.layer9.Clone();
            }
            if (this.layer10 != null)
            {
                model.layer10 = this.layer10.Clone();
            }
            if (this.styleRef != null)
            {
                // The style reference is copied like the layers, through ShapeItemList.Clone.
                model.styleRef = this.styleRef.Clone();
            }
            return model;
        }

        // Properties
        public ChartElementOptions Layer1
        {
            get
            {
                return this.layer1;
            }
            set
            {
                this.layer1 = value;
            }
        }

        public ChartElementOptions Layer2
        {
            get
            {
                return this.layer2;
            }
            set
            {
                this.layer2 = value;
            }
        }

        public ChartElementOptions Layer3
        {
            get
            {
                return this.layer3;
            }
            set
            {
                this.layer3 = value;
            }
        }

        public ChartElementOptions Layer4
        {
            get
            {
                return this.layer4;
            }
            set
            {
                this.layer4= value;
            }
        }

        public ChartElementOptions Layer5
        {
            get
            {
                return this.layer5;
            }
            set
            {
                this.layer5 = value;
            }
        }

        public ChartElementOptions Layer6
        {
            get
            {
                return this.layer6;
            }
            set
            {
                this.layer6 = value;
            }
        }

        public ChartElementOptions Layer7
        {
            get
            {
                return this.layer7;
            }
            set
            {
                this.layer7 = value;
            }
        }

        public ChartElementOptions Layer8
        {
            get
            {
                return this.layer8;
            }
            set
            {
                this.layer8 = value;
            }
        }

        public ChartElementOptions Layer9
        {
            get
            {
                return this.layer9;
            }
            set
            {
                this.layer9 = value;
            }
        }

        public ChartElementOptions Layer10
        {
            get
            {
                return this.layer10;
            }
            set
            {
                this.layer10 = value;
            }
        }

        public ShapeItemList StyleRef
        {
            get
            {
                return this.styleRef;
            }
            set
            {
                this.styleRef = value;
            }
        }
    }
}
