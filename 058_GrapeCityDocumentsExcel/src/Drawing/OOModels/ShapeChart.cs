/*
 * A chart part with an effect, data-point effects, layout info, a layout, a title and an enabled
 * switch. New charts start with an empty title and disabled. Clone starts from ShapeBase3's
 * member-wise copy and replaces each present object part with its own clone. The title string and
 * the bool need no deep copy.
 */
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeChart : ShapeBase3
    {
        private ShapeEffect effect;
        private ChartDataPoint effects;
        private ChartOptions3 layoutInfo;
        private ShapeLayout layout;
        private string title;
        private bool enabled;

        // Methods
        public ShapeChart()
        {
            // Title starts as an empty string rather than null, matching its DefaultValue
            // attribute.
            this.title = "";
            this.enabled = false;
        }

        /// <summary>
        /// This hides ShapeBase3.Clone rather than overriding it. A call through a ShapeBase3
        /// reference, as GroupedShape makes for its children, runs only the shallow copy.
        /// </summary>
        public ShapeChart Clone()
        {
            // The base copy has the runtime type ShapeChart, so the cast holds. Until the steps
            // below it shares every part with the original.
            ShapeChart model = (ShapeChart)base.Clone();
            if (this.effect != null)
            {
                model.effect = this.effect.Clone();
            }
            if (this.effects != null)
            {
                model.effects = this.effects.Clone();
            }
            if (this.layoutInfo != null)
            {
                model.layoutInfo = this.layoutInfo.Clone();
            }
            if (this.layout != null)
            {
                model.layout = this.layout.Clone();
            }
            return model;
        }

        // Properties
        public ShapeEffect Effect
        {
            get
            {
                return this.effect;
            }
            set
            {
                this.effect= value;
            }
        }

        public ChartDataPoint Effects
        {
            get
            {
                return this.effects;
            }
            set
            {
                this.effects = value;
            }
        }

        public ChartOptions3 LayoutInfo
        {
            get
            {
                return this.layoutInfo;
            }
            set
            {
                this.layoutInfo = value;
            }
        }

        public ShapeLayout Layout
        {
            get
            {
                return this.layout;
            }
            set
            {
                this.layout = value;
            }
        }

        [DefaultValue("")]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        [DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
    }
}
