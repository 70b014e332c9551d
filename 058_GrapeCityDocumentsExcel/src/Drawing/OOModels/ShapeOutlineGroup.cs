/*
 * Pairs an outline value with an extension list that starts empty. DrawingContainer2.Clone
 * rebuilds this type from these two properties, so a field added here would not reach those
 * copies.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    internal class ShapeOutlineGroup
    {
        private ChartOptions3 outline;
        private System.Collections.Generic.List<ExtensionEntry> extensions;

        public ShapeOutlineGroup()
        {
            this.extensions = new List<ExtensionEntry>();
        }

        public ChartOptions3 Outline { get { return this.outline; } set { this.outline = value; } }
        public System.Collections.Generic.List<ExtensionEntry> Extensions { get { return this.extensions; } set { this.extensions = value; } }
    }
}
