/*
 * Holds two text body runs, a style reference, an unsigned size, a label, a placeholder and a
 * show-label switch. The runs, style reference and label start null, and size starts at 0. The
 * class has no Clone, so holders share it by reference.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class TextOptions
    {
        private TextBodyProperties firstRun;
        private TextBodyProperties secondRun;
        private ShapeItemList styleRef;
        /// <summary>
        /// Size is unsigned, so it ranges from 0 to uint.MaxValue and cannot be negative.
        /// </summary>
        private uint size;
        private string label;
        private string placeholder;
        private bool showLabel;

        // Methods
        public TextOptions()
        {
            // The placeholder is set to "" because a string field would otherwise start null,
            // matching its DefaultValue(""); the label gets no default and does start null.
            this.placeholder = "";
            this.showLabel = false;
        }

        // Properties
        public TextBodyProperties FirstRun
        {
            get
            {
                return this.firstRun;
            }
            set
            {
                this.firstRun = value;
            }
        }

        public TextBodyProperties SecondRun
        {
            get
            {
                return this.secondRun;
            }
            set
            {
                this.secondRun = value;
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

        public uint Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        [DefaultValue("")]
        public string Placeholder
        {
            get
            {
                return this.placeholder;
            }
            set
            {
                this.placeholder = value;
            }
        }

        [DefaultValue(false)]
        public bool ShowLabel
        {
            get
            {
                return this.showLabel;
            }
            set
            {
                this.showLabel = value;
            }
        }
    }
}
