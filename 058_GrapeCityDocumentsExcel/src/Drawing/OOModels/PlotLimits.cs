/*
 * Holds a maximum and a minimum as OoIntSettingD objects, defaulting to 100000 and 0.
 */
using System.ComponentModel;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class PlotLimits
    {
        /// <summary>
        /// Field initializers run before the constructor body, so both objects exist when the
        /// constructor sets their values.
        /// </summary>
        private OoIntSettingD maximum = new OoIntSettingD();
        private OoIntSettingD minimum = new OoIntSettingD();

        // Methods
        public PlotLimits()
        {
            this.maximum.Value = 100000;
            this.minimum.Value = 0;
        }

        // Properties
        [DefaultValue(100000)]
        public OoIntSettingD Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
            }
        }

        [DefaultValue(0)]
        public OoIntSettingD Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                this.minimum = value;
            }
        }

        public PlotLimits Clone()
        {
            // The member-wise copy gets its own maximum and minimum objects, so changing Value on
            // one copy does not change it on the other.
            PlotLimits clone = (PlotLimits)base.MemberwiseClone();
            clone.maximum = new OoIntSettingD();
            // Only Value is carried over to the new objects.
            clone.maximum.Value = this.maximum.Value;
            clone.minimum = new OoIntSettingD();
            clone.minimum.Value = this.minimum.Value;
            return clone;
        }
    }
}
