/*
 * Holds an outline group, a list of shape records and a list of extension entries, and builds
 * copies in which none of these is shared. Clone rebuilds the outline group from its two
 * properties, copies each shape through ShapeData.DeepCopy and sends both extension lists through
 * CloneExtensions, which keeps null lists and null entries as null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    internal class DrawingContainer2
    {
        private ShapeOutlineGroup outlineGroup;
        private System.Collections.Generic.List<ShapeData> shapes;
        private System.Collections.Generic.List<ExtensionEntry> extensions;

        public DrawingContainer2()
        {
            this.extensions = new List<ExtensionEntry>();
            this.shapes = new List<ShapeData>();
        }

        /// <summary>
        /// The copy gets its own outline group, shapes and extensions, so it can be changed alone.
        /// </summary>
        public DrawingContainer2 Clone()
        {
            DrawingContainer2 copy = (DrawingContainer2)MemberwiseClone();
            if (this.outlineGroup != null)
            {
                // A new ShapeOutlineGroup is built rather than cloned; its constructor's empty
                // extension list is overwritten two lines down, and only Outline and Extensions
                // are carried over.
                copy.outlineGroup = new ShapeOutlineGroup();
                copy.outlineGroup.Outline = this.outlineGroup.Outline?.Clone();
                copy.outlineGroup.Extensions = this.CloneExtensions(this.outlineGroup.Extensions);
            }
            if (this.shapes != null)
            {
                copy.shapes = new List<ShapeData>();
                // Null shape entries stay null; DeepCopy is picked from the static type ShapeData,
                // so ShapeData's own version runs rather than the base one.
                foreach (ShapeData item in this.shapes)
                    copy.shapes.Add(item?.DeepCopy());
            }
            copy.extensions = this.CloneExtensions(this.extensions);
            return copy;
        }

        private List<ExtensionEntry> CloneExtensions(List<ExtensionEntry> source)
        {
            if (source == null)
                return null;
            List<ExtensionEntry> result = new List<ExtensionEntry>();
            foreach (ExtensionEntry item in source)
                result.Add(item?.Clone());
            return result;
        }

        public ShapeOutlineGroup OutlineGroup { get { return this.outlineGroup; } set { this.outlineGroup = value; } }
        public System.Collections.Generic.List<ShapeData> Shapes { get { return this.shapes; } set { this.shapes = value; } }
        public System.Collections.Generic.List<ExtensionEntry> Extensions { get { return this.extensions; } set { this.extensions = value; } }
    }
}
