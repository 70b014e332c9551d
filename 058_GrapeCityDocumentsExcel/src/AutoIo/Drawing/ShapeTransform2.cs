/*
 * Combines a Position value with six formatting parts. Position forwards to a private
 * TransformInfo. Rotation, Scale, Skew, Offset, Anchor and Bounds forward to a private
 * PartFormats. Each holder is created by the first setter that targets it. The part properties
 * carry style objects, not numbers: Rotation is a ShapeStyle, Scale a TextStyleSet, Skew a
 * ChartFormat, Offset a ChartStyle, Anchor a ShapeFormat4 and Bounds a ShapeFormatWithText.
 * Getters use null-propagation, so they return null until their holder exists and never allocate.
 * GroupFormat holds three of these.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShapeTransform2
    {
        private TransformInfo transformInfo;

        private PartFormats partFormats;

        public IntegerValue Position
        {
            get
            {
                return this.transformInfo?.Transform;
            }
            set
            {
                // Example: setting Position creates only the TransformInfo, so Rotation and the
                // other part getters keep returning null.
                if (this.transformInfo == null)
                {
                    this.transformInfo = new TransformInfo();
                }
                this.transformInfo.Transform = value;
            }
        }

        /// <summary>
        /// Stored in the PartFormats' Border slot. Scale uses its Shadow slot, Skew uses Glow,
        /// Offset uses Reflection, Anchor uses Bevel and Bounds uses ThreeD.
        /// </summary>
        public ShapeStyle Rotation
        {
            get
            {
                return this.partFormats?.Border;
            }
            set
            {
                // Creating PartFormats here also makes it exist for the other five part getters,
                // which then return its slots.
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
