/*
 * Stores sixteen independent formatting slots as plain fields. There are three ColorValue slots,
 * two StrokeColorValue slots, one slot each of FillColorValue, FillFormat3, EffectFormat2,
 * ScaleMeasure and MarginMeasure, and six NumericValue slots. ChartFormat, ChartStyle, ShapeStyle
 * and TextStyleSet each create their own instance privately on first write and forward to it.
 * Every getter returns its field as stored, null until set. No setter validates a value or links
 * one slot to another.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class StyleSheet
    {
        /// <summary>
        /// Outline, OutlineAlt and OutlineCopy are three separate ColorValue slots, and none falls
        /// back to another when null.
        /// </summary>
        private ColorValue outline;

        private ColorValue outlineAlt;

        private FillFormat3 shadow;

        private EffectFormat2 glow;

        private ColorValue outlineCopy;

        /// <summary>
        /// SoftEdge is the only FillColorValue slot.
        /// </summary>
        private FillColorValue softEdge;

        /// <summary>
        /// Reflection and ReflectionCopy are separate StrokeColorValue slots.
        /// </summary>
        private StrokeColorValue reflection;

        /// <summary>
        /// Only ChartStyle, ShapeStyle and TextStyleSet expose Theme, because ChartFormat has no
        /// property for it.
        /// </summary>
        private ScaleMeasure theme;

        /// <summary>
        /// Scene is the only MarginMeasure slot, and theme is the only ScaleMeasure slot.
        /// </summary>
        private MarginMeasure scene;

        private StrokeColorValue reflectionCopy;

        /// <summary>
        /// ChartFormat maps its Shape3D, Shape3DAlt, Shape3DTop and Shape3DBottom properties onto
        /// Shape3DAlt, Shape3DTop, Shape3DSide and Shape3DDepth here. Its writes therefore never
        /// reach shape3D or shape3DBottom, while the other wrappers use matching names.
        /// </summary>
        private NumericValue shape3D;

        private NumericValue shape3DAlt;

        private NumericValue shape3DTop;

        private NumericValue shape3DBottom;

        private NumericValue shape3DSide;

        private NumericValue shape3DDepth;

        /// <summary>
        /// Accessors store and return values unchanged, and assigning null clears the slot.
        /// </summary>
        public ColorValue Outline
        {
            get
            {
                return this.outline;
            }
            set
            {
                this.outline = value;
            }
        }

        public ColorValue OutlineAlt
        {
            get
            {
                return this.outlineAlt;
            }
            set
            {
                this.outlineAlt = value;
            }
        }

        public FillFormat3 Shadow
        {
            get
            {
                return this.shadow;
            }
            set
            {
                this.shadow = value;
            }
        }

        public EffectFormat2 Glow
        {
            get
            {
                return this.glow;
            }
            set
            {
                this.glow = value;
            }
        }

        public ColorValue OutlineCopy
        {
            get
            {
                return this.outlineCopy;
            }
            set
            {
                this.outlineCopy = value;
            }
        }

        public FillColorValue SoftEdge
        {
            get
            {
                return this.softEdge;
            }
            set
            {
                this.softEdge = value;
            }
        }

        public StrokeColorValue Reflection
        {
            get
            {
                return this.reflection;
            }
            set
            {
                this.reflection = value;
            }
        }

        public ScaleMeasure Theme
        {
            get
            {
                return this.theme;
            }
            set
            {
                this.theme = value;
            }
        }

        public MarginMeasure Scene
        {
            get
            {
                return this.scene;
            }
            set
            {
                this.scene = value;
            }
        }

        public StrokeColorValue ReflectionCopy
        {
            get
            {
                return this.reflectionCopy;
            }
            set
            {
                this.reflectionCopy = value;
            }
        }

        public NumericValue Shape3D
        {
            get
            {
                return this.shape3D;
            }
            set
            {
                this.shape3D = value;
            }
        }

        public NumericValue Shape3DAlt
        {
            get
            {
                return this.shape3DAlt;
            }
            set
            {
                this.shape3DAlt = value;
            }
        }

        public NumericValue Shape3DTop
        {
            get
            {
                return this.shape3DTop;
            }
            set
            {
                this.shape3DTop = value;
            }
        }

        public NumericValue Shape3DBottom
        {
            get
            {
                return this.shape3DBottom;
            }
            set
            {
                this.shape3DBottom = value;
            }
        }

        public NumericValue Shape3DSide
        {
            get
            {
                return this.shape3DSide;
            }
            set
            {
                this.shape3DSide = value;
            }
        }

        public NumericValue Shape3DDepth
        {
            get
            {
                return this.shape3DDepth;
            }
            set
            {
                this.shape3DDepth = value;
            }
        }
    }
}
