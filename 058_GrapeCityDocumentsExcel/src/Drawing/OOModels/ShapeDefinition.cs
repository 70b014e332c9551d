/*
 * Describes a single shape: text box, layout info, layout, extra data, name, alternative text,
 * print and auto-fit switches, an alignment and a numeric kind. New definitions are printable and
 * not auto-fit. Clone copies member-wise, then replaces each of the four present object parts with
 * its own clone. Alignment, kind and the strings come over only through the member-wise copy.
 * AnchoredShape.Clone uses it for Definition, and AnchoredShape's debugger text reads the caption
 * from TextBoxInfo.
 */
using System.ComponentModel;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeDefinition : ShapeBase3
    {
        private ShapeTextBox textBoxInfo;
        private ChartOptions3 layoutInfo;
        private ShapeLayout layout;
        private ShapeContainer extraData;
        private string name;
        private string altText;
        private bool printable;
        private bool autoFit;
        private GrapeCity.Documents.Excel.ChartOptions2 alignment;
        private int kind;

        // Methods
        public ShapeDefinition()
        {
            // Printable is the one switch that starts true, in step with its DefaultValue(true).
            this.printable = true;
            this.autoFit = false;
        }

        /// <summary>
        /// Hides ShapeBase3.Clone. GroupedShape copies its children through ShapeBase3.Clone, so a
        /// ShapeDefinition inside a group gets only the shallow copy there.
        /// </summary>
        public ShapeDefinition Clone()
        {
            // Calls MemberwiseClone directly; the result matches base.Clone, a copy of the runtime
            // type with every field shared.
            ShapeDefinition model = (ShapeDefinition)base.MemberwiseClone();
            // Each null part stays null in the copy.
            if (this.textBoxInfo != null)
            {
                model.textBoxInfo = this.textBoxInfo.Clone();
            }
            if (this.layoutInfo != null)
            {
                model.layoutInfo = this.layoutInfo.Clone();
            }
            if (this.layout != null)
            {
                model.layout = this.layout.Clone();
            }
            if (this.extraData != null)
            {
                model.extraData = this.extraData.Clone();
            }
            return model;
        }

        // Properties
        public ShapeTextBox TextBoxInfo
        {
            get
            {
                return this.textBoxInfo;
            }
            set
            {
                this.textBoxInfo = value;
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

        public ShapeContainer ExtraData
        {
            get
            {
                return this.extraData;
            }
            set
            {
                this.extraData = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string AltText
        {
            get
            {
                return this.altText;
            }
            set
            {
                this.altText = value;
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

        [DefaultValue(false)]
        public bool AutoFit
        {
            get
            {
                return this.autoFit;
            }
            set
            {
                this.autoFit = value;
            }
        }

        /// <summary>
        /// Clone carries alignment over only through the member-wise copy.
        /// </summary>
        public GrapeCity.Documents.Excel.ChartOptions2 Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        public int Kind
        {
            get
            {
                return this.kind;
            }
            set
            {
                this.kind= value;
            }
        }

        /// <summary>
        /// True only when Kind equals 7; a new definition has Kind 0, so this starts false.
        /// </summary>
        public bool IsKindSeven => Kind == 7;
    }
}
