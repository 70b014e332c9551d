/*
 * Holds a text box and its body. Clone copies member-wise and gives each non-null part its own
 * DeepClone. ShapeDefinition clones its TextBoxInfo through it, and AnchoredShape's debugger text
 * reads the caption from TextBox.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeTextBox
    {
        private ImageOptions textBox;
        private ShapeAltText textBoxBody;

        public ImageOptions TextBox
        {
            get
            {
                return this.textBox;
            }
            set
            {
                this.textBox = value;
            }
        }

        public ShapeAltText TextBoxBody
        {
            get
            {
                return this.textBoxBody;
            }
            set
            {
                this.textBoxBody = value;
            }
        }

        public ShapeTextBox Clone()
        {
            ShapeTextBox model = (ShapeTextBox)base.MemberwiseClone();
            if (this.textBox != null)
            {
                model.textBox = this.textBox.DeepClone();
            }
            if (this.textBoxBody != null)
            {
                model.textBoxBody = this.textBoxBody.DeepClone();
            }
            return model;
        }
    }
}
