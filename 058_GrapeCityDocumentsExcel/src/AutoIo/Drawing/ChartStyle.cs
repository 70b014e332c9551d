/*
 * Groups a chart style's naming and formatting data behind one flat property set. Name and AltText
 * forward to a private NameInfo. The other sixteen properties forward one to one to a private
 * StyleSheet, so every sheet slot is reachable under its own name. Each holder is created by the
 * first setter that targets it and read with null-propagation, so getters return null until then
 * and never allocate. The two holders are independent: setting Name leaves the sheet null, and
 * setting Outline leaves the NameInfo null. ShapeTransform2 and TextTransform expose a ChartStyle
 * through their Offset properties.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ChartStyle
    {
        /// <summary>
        /// Created on the first write to Name or AltText; both properties then read and write this
        /// one holder.
        /// </summary>
        private NameInfo nameInfo;

        /// <summary>
        /// Created on the first write to any formatting property, and all sixteen formatting
        /// properties share it.
        /// </summary>
        private StyleSheet styleSheet;

        public string Name
        {
            get
            {
                return this.nameInfo?.Name;
            }
            set
            {
                // Creating the holder before assigning keeps the setter from dereferencing null. A
                // null value still creates the holder.
                if (this.nameInfo == null)
                {
                    this.nameInfo = new NameInfo();
                }
                this.nameInfo.Name = value;
            }
        }

        public string AltText
        {
            get
            {
                // Example: after only Name = "A" is set, this returns null, since the NameInfo
                // exists but its AltText was never written.
                return this.nameInfo?.AltText;
            }
            set
            {
                if (this.nameInfo == null)
                {
                    this.nameInfo = new NameInfo();
                }
                this.nameInfo.AltText = value;
            }
        }

        public ColorValue Outline
        {
            get
            {
                return this.styleSheet?.Outline;
            }
            set
            {
                // The first formatting write creates the sheet, whichever property it goes
                // through. Writing Name never creates it.
                if (this.styleSheet == null)
                {
                    this.styleSheet = new StyleSheet();
                }
                this.styleSheet.Outline = value;
            }
        }

        /// <summary>
        /// OutlineAlt and OutlineCopy are slots of their own, separate from Outline and from each
        /// other.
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
        /// Shadow holds a FillFormat3 and Glow holds an EffectFormat2, each in its own sheet slot.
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
        /// SoftEdge is the sheet's only FillColorValue slot.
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

        /// <summary>
        /// Reflection and ReflectionCopy are separate StrokeColorValue slots, and neither falls
        /// back to the other when null.
        /// </summary>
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
        /// Theme maps to the sheet's ScaleMeasure slot, which ChartFormat does not expose.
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
        /// Each Shape3D property here maps to the sheet slot of the same name. ChartFormat's
        /// Shape3D, Shape3DAlt, Shape3DTop and Shape3DBottom instead map to the next slot along.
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
        /// Example: setting Shape3DDepth on a fresh instance creates the sheet. After that, Shape3D
        /// and the other formatting getters return that sheet's unset slots as null. Name stays
        /// null because no NameInfo was created.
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
