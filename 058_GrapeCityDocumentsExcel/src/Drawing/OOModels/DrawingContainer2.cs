namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    /// <summary>
    /// Container pairing an outline group with a list of shapes. The shape and extension lists
    /// start empty, but the outline group starts null.
    /// </summary>
    internal class DrawingContainer2
    {
        private ShapeOutlineGroup outlineGroup;
        private System.Collections.Generic.List<ShapeData> shapes;
        private System.Collections.Generic.List<ExtensionEntry> extensions;

        /// <summary>
        /// Callers must check OutlineGroup for null before use. Only the two lists are created
        /// here.
        /// </summary>
        public DrawingContainer2()
        {
            this.extensions = new List<ExtensionEntry>();
            this.shapes = new List<ShapeData>();
        }

        public ShapeOutlineGroup OutlineGroup { get { return this.outlineGroup; } set { this.outlineGroup = value; } }
        public System.Collections.Generic.List<ShapeData> Shapes { get { return this.shapes; } set { this.shapes = value; } }
        public System.Collections.Generic.List<ExtensionEntry> Extensions { get { return this.extensions; } set { this.extensions = value; } }
    }
}
