/*
 * Holds six independent show switches and a style reference. Every switch starts false: the
 * constructor sets it, and its DefaultValue attribute declares the same value. StyleRef starts
 * null. The class has no Clone, so holders share an instance by reference.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class FlagOptions
    {// Fields
        private ShapeItemList styleRef;
        private bool showValue;
        private bool showCategory;
        private bool showSeries;
        private bool showLegend;
        private bool showBubble;
        private bool showPercent;

        // Methods

        public FlagOptions()
        {
            // These assignments restate the runtime default for bool fields. They keep the
            // constructor in step with the DefaultValue(false) attributes below, so tools reading
            // the attributes see the value a new object really has.
            this.showValue = false;
            this.showCategory = false;
            this.showSeries = false;
            this.showLegend = false;
            this.showBubble = false;
            this.showPercent = false;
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


        /// <summary>
        /// The attribute does not set the field; the constructor does, so the two must be changed
        /// together.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowValue
        {
            get
            {
                return this.showValue;
            }
            set
            {
                this.showValue = value;
            }
        }


        [DefaultValue(false)]
        public bool ShowCategory
        {
            get
            {
                return this.showCategory;
            }
            set
            {
                this.showCategory = value;
            }
        }


        [DefaultValue(false)]
        public bool ShowSeries
        {
            get
            {
                return this.showSeries;
            }
            set
            {
                this.showSeries = value;
            }
        }


        [DefaultValue(false)]
        public bool ShowLegend
        {
            get
            {
                return this.showLegend;
            }
            set
            {
                this.showLegend = value;
            }
        }


        [DefaultValue(false)]
        public bool ShowBubble
        {
            get
            {
                return this.showBubble;
            }
            set
            {
                this.showBubble = value;
            }
        }


        [DefaultValue(false)]
        public bool ShowPercent
        {
            get
            {
                return this.showPercent;
            }
            set
            {
                this.showPercent = value;
            }
        }
    }
}
