/*
 * Holds visible and printable switches. Both start true: the constructor sets them, and the
 * DefaultValue attributes declare the same value. Both fields are bools, so the member-wise Clone
 * already gives a fully independent copy.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeVisibility
    {
        private bool visible;
        private bool printable;

        // Methods
        public ShapeVisibility()
        {
            this.visible = true;
            this.printable = true;
        }

        public ShapeVisibility Clone()
        {
            return (ShapeVisibility)base.MemberwiseClone();
        }

        // Properties
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }

        [DefaultValue(true)]
        public bool Printable
        {
            get
            {
                return this.printable;
            }
            set
            {
                this.printable = value;
            }
        }
    }
}
