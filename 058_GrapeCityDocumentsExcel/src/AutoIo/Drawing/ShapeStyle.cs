/*
 * Presents a shape style as one flat property set backed by two private holders. A ColorSet backs
 * Fill, Line and Effect. A StyleSheet backs the sixteen formatting slots, each mapped to the slot
 * of the same name. A holder is created by the first setter that targets it and read with
 * null-propagation, so every getter returns null until then and reading never allocates. The
 * holders are independent, so setting Fill creates only the ColorSet. ShapeTransform2 and
 * TextTransform expose a ShapeStyle through their Rotation properties.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShapeStyle
    {
        /// <summary>
        /// Created on the first write to Fill, Line or Effect.
        /// </summary>
        private ColorSet colorSet;

        /// <summary>
        /// Created on the first write to any of the sixteen formatting properties, which then all
        /// share it.
        /// </summary>
        private StyleSheet styleSheet;

        public PercentValue Fill
        {
            get
            {
                // Example: on a fresh instance this returns null. After Line is set, it still
                // returns null, because the new ColorSet's Fill was never written.
                return this.colorSet?.Fill;
            }
            set
            {
                // Creation precedes assignment so the setter never dereferences null. Even a null
                // value creates the ColorSet.
                if (this.colorSet == null)
                {
                    this.colorSet = new ColorSet();
                }
                this.colorSet.Fill = value;
            }
        }

        public PercentValue Line
        {
            get
            {
                return this.colorSet?.Line;
            }
            set
            {
                if (this.colorSet == null)
                {
                    this.colorSet = new ColorSet();
                }
                this.colorSet.Line = value;
            }
        }

        public PercentValue Effect
        {
            get
            {
                // Effect is a PercentValue held in the ColorSet and is unrelated to the sheet's
                // Glow or Shadow slots.
                return this.colorSet?.Effect;
            }
            set
            {
                if (this.colorSet == null)
                {
                    this.colorSet = new ColorSet();
                }
                this.colorSet.Effect = value;
            }
        }

        /// <summary>
        /// From here on, every property forwards to the StyleSheet slot of the same name and type.
        /// </summary>
        public ColorValue Outline
        {
            get
            {
                return this.styleSheet?.Outline;
            }
            set
            {
                // Setting Outline also makes the sheet exist for every other formatting getter.
                // Those getters then read that sheet's own slots, which may be null.
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Outline = value;
            }
        }

        /// <summary>
        /// OutlineAlt is one of three ColorValue slots, alongside Outline and OutlineCopy.
        /// </summary>
        public ColorValue OutlineAlt
        {
            get
            {
                return this.styleSheet?.OutlineAlt;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.OutlineAlt = value;
            }
        }

        /// <summary>
        /// Shadow stores a FillFormat3 and Glow stores an EffectFormat2, each in its own slot.
        /// </summary>
        public FillFormat3 Shadow
        {
            get
            {
                return this.styleSheet?.Shadow;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shadow = value;
            }
        }

        public EffectFormat2 Glow
        {
            get
            {
                return this.styleSheet?.Glow;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Glow = value;
            }
        }

        /// <summary>
        /// OutlineCopy and Outline are separate slots of the same ColorValue type, so writing one
        /// does not change the other.
        /// </summary>
        public ColorValue OutlineCopy
        {
            get
            {
                return this.styleSheet?.OutlineCopy;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.OutlineCopy = value;
            }
        }

        /// <summary>
        /// SoftEdge is a FillColorValue, unlike the StrokeColorValue used by Reflection and
        /// ReflectionCopy.
        /// </summary>
        public FillColorValue SoftEdge
        {
            get
            {
                return this.styleSheet?.SoftEdge;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.SoftEdge = value;
            }
        }

        public StrokeColorValue Reflection
        {
            get
            {
                return this.styleSheet?.Reflection;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Reflection = value;
            }
        }

        /// <summary>
        /// Theme is a ScaleMeasure and Scene is a MarginMeasure, and both sit in the same sheet as
        /// the color slots.
        /// </summary>
        public ScaleMeasure Theme
        {
            get
            {
                return this.styleSheet?.Theme;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Theme = value;
            }
        }

        public MarginMeasure Scene
        {
            get
            {
                return this.styleSheet?.Scene;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Scene = value;
            }
        }

        public StrokeColorValue ReflectionCopy
        {
            get
            {
                return this.styleSheet?.ReflectionCopy;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.ReflectionCopy = value;
            }
        }

        /// <summary>
        /// The six Shape3D properties each hold a separate NumericValue slot, and none is derived
        /// from another.
        /// </summary>
        public NumericValue Shape3D
        {
            get
            {
                return this.styleSheet?.Shape3D;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shape3D = value;
            }
        }

        public NumericValue Shape3DAlt
        {
            get
            {
                return this.styleSheet?.Shape3DAlt;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shape3DAlt = value;
            }
        }

        public NumericValue Shape3DTop
        {
            get
            {
                return this.styleSheet?.Shape3DTop;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shape3DTop = value;
            }
        }

        /// <summary>
        /// Shape3DBottom has its own slot here. On ChartFormat, no property reaches that slot.
        /// </summary>
        public NumericValue Shape3DBottom
        {
            get
            {
                return this.styleSheet?.Shape3DBottom;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shape3DBottom = value;
            }
        }

        public NumericValue Shape3DSide
        {
            get
            {
                return this.styleSheet?.Shape3DSide;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shape3DSide = value;
            }
        }

        /// <summary>
        /// Shape3DDepth is the last of the sixteen sheet slots, and all sixteen are reachable
        /// through this class.
        /// </summary>
        public NumericValue Shape3DDepth
        {
            get
            {
                return this.styleSheet?.Shape3DDepth;
            }
            set
            {
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Shape3DDepth = value;
            }
        }
    }
}
