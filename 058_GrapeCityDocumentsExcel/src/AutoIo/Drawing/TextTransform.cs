/*
 * Combines a Label string with the same six formatting parts that ShapeTransform2 offers. Label
 * forwards to a private LabelText. Rotation, Scale, Skew, Offset, Anchor and Bounds forward to a
 * private PartFormats. Each holder is created by the first setter that targets it. Getters return
 * null until their holder exists and never allocate. GroupFormat holds one TextTransform as its
 * GroupText.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class TextTransform
    {
        private LabelText labelText;

        private PartFormats partFormats;

        public string Label
        {
            get
            {
                return this.labelText?.Text;
            }
            set
            {
                // Example: setting Label creates only the LabelText, so Rotation and the other
                // parts still return null.
                if (this.labelText == null)
                {
                    this.labelText = new LabelText();
                }
                this.labelText.Text = value;
            }
        }

        /// <summary>
        /// Stored in the PartFormats' Border slot as a ShapeStyle. Scale maps to Shadow, Skew to
        /// Glow, Offset to Reflection, Anchor to Bevel and Bounds to ThreeD.
        /// </summary>
        public ShapeStyle Rotation
        {
            get
            {
                return this.partFormats?.Border;
            }
            set
            {
                // A null value still creates PartFormats. After that, the other part getters read
                // its slots instead of short-circuiting to null.
                if (this.partFormats == null)
                {
                    this.partFormats = new PartFormats();
                }
                this.partFormats.Border = value;
            }
        }

        public TextStyleSet Scale
        {
            get
            {
                return this.partFormats?.Shadow;
            }
            set
            {
                if (this.partFormats == null)
                {
                    this.partFormats = new PartFormats();
                }
                this.partFormats.Shadow = value;
            }
        }

        public ChartFormat Skew
        {
            get
            {
                return this.partFormats?.Glow;
            }
            set
            {
                if (this.partFormats == null)
                {
                    this.partFormats = new PartFormats();
                }
                this.partFormats.Glow = value;
            }
        }

        public ChartStyle Offset
        {
            get
            {
                return this.partFormats?.Reflection;
            }
            set
            {
                if (this.partFormats == null)
                {
                    this.partFormats = new PartFormats();
                }
                this.partFormats.Reflection = value;
            }
        }

        public ShapeFormat4 Anchor
        {
            get
            {
                return this.partFormats?.Bevel;
            }
            set
            {
                if (this.partFormats == null)
                {
                    this.partFormats = new PartFormats();
                }
                this.partFormats.Bevel = value;
            }
        }

        public ShapeFormatWithText Bounds
        {
            get
            {
                return this.partFormats?.ThreeD;
            }
            set
            {
                if (this.partFormats == null)
                {
                    this.partFormats = new PartFormats();
                }
                this.partFormats.ThreeD = value;
            }
        }
    }
}
