/*
 * Holds a data-points range, a data-values range, an index and two switches. The ranges start
 * null, and the constructor sets the index to 0 and both switches off.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ChartOptions4
    {
        private OoLongRangeB dataPoints;
        private OoLongRangeC dataValues;
        private int index;
        private bool enabled;
        private bool hidden;

        // Methods
        public ChartOptions4()
        {
            // These assignments give a new instance the values the DefaultValue attributes
            // declare. The attributes themselves set nothing, so changing one without the other
            // makes them disagree.
            this.index = 0;
            this.enabled = false;
            this.hidden = false;
        }

        // Properties
        public OoLongRangeB DataPoints
        {
            get
            {
                return this.dataPoints;
            }
            set
            {
                this.dataPoints = value;
            }
        }

        public OoLongRangeC DataValues
        {
            get
            {
                return this.dataValues;
            }
            set
            {
                this.dataValues = value;
            }
        }

        /// <summary>
        /// DefaultValue only describes the default to tools such as designers and serializers; the
        /// value a new object actually holds comes from the constructor.
        /// </summary>
        [DefaultValue(0)]
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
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

        [DefaultValue(false)]
        public bool Hidden
        {
            get
            {
                return this.hidden;
            }
            set
            {
                this.hidden = value;
            }
        }
    }
}
