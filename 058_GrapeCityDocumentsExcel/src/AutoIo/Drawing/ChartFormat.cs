/*
 * Exposes chart formatting as one flat property set. Thirteen properties forward to a private
 * StyleSheet, which the first write to any of them creates. TextBody, Nodes and EffectNodes are
 * plain fields that do not depend on the sheet. Getters use null-propagation, so before any
 * forwarded write they return null and never allocate the sheet. Once the sheet exists, every
 * forwarded getter reads that one sheet, so values set through different properties sit side by
 * side in it. ShapeTransform2 and TextTransform expose a ChartFormat through their Skew
 * properties.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ChartFormat
    {
        private ParagraphFormat paragraphFormat;

        /// <summary>
        /// Stays null until a forwarded setter runs. Each ChartFormat creates its own, and no
        /// setter replaces it once it exists.
        /// </summary>
        private StyleSheet styleSheet;

        /// <summary>
        /// Stored directly on this object, so these three values neither create nor depend on the
        /// sheet.
        /// </summary>
        private IntValueSource textBody;

        private DoubleValueSource nodes;

        private DoubleValueSource effectNodes;

        public ColorValue Outline
        {
            get
            {
                // Example: on a fresh instance this returns null. After OutlineAlt is set it still
                // returns null, because only the new sheet's OutlineAlt slot was filled.
                return this.styleSheet?.Outline;
            }
            set
            {
                // Creating the sheet before assigning keeps the setter from dereferencing null.
                // Assigning null still creates the sheet and leaves the slot null.
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Outline = value;
            }
        }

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
        /// OutlineCopy is a separate ColorValue slot from Outline, so writing one leaves the other
        /// unchanged.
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
        /// SoftEdge is a FillColorValue, while Reflection and ReflectionCopy are separate
        /// StrokeColorValue slots.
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
        /// Scene maps to the sheet's MarginMeasure slot of the same name.
        /// </summary>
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
        /// Reads and writes the sheet's Shape3DAlt slot, not its Shape3D slot.
        /// </summary>
        public NumericValue Shape3D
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

        /// <summary>
        /// Reads and writes the sheet's Shape3DTop slot.
        /// </summary>
        public NumericValue Shape3DAlt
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
        /// Reads and writes the sheet's Shape3DSide slot.
        /// </summary>
        public NumericValue Shape3DTop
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
        /// Reads and writes the sheet's Shape3DDepth slot. As a result, the sheet's Shape3D,
        /// Shape3DBottom and Theme slots have no property on this class.
        /// </summary>
        public NumericValue Shape3DBottom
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

        /// <summary>
        /// Plain field whose setter never touches the sheet.
        /// </summary>
        public IntValueSource TextBody
        {
            get
            {
                return this.textBody;
            }
            set
            {
                this.textBody = value;
            }
        }

        public DoubleValueSource Nodes
        {
            get
            {
                return this.nodes;
            }
            set
            {
                this.nodes = value;
            }
        }

        public DoubleValueSource EffectNodes
        {
            get
            {
                return this.effectNodes;
            }
            set
            {
                this.effectNodes = value;
            }
        }
    }
}
