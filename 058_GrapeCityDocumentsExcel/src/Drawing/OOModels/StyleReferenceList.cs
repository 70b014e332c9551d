/*
 * Wraps a list of ShapeStyleReference entries that starts empty; the property hands out the live
 * list and accepts null on set.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    internal class StyleReferenceList
    {
        private System.Collections.Generic.List<ShapeStyleReference> references;

        public StyleReferenceList()
        {
            this.references = new List<ShapeStyleReference>();
        }

        public System.Collections.Generic.List<ShapeStyleReference> References { get { return this.references; } set { this.references = value; } }
    }
}
