/*
 * Holds a style list reference, an index and an outline; with no constructor, style and outline
 * start null and index starts at 0.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System;
    internal class ShapeStyleReference
    {
        private ExtensionList style;
        private uint index;
        private ChartOptions3 outline;

        public ExtensionList Style { get { return this.style; } set { this.style = value; } }
        public uint Index { get { return this.index; } set { this.index = value; } }
        public ChartOptions3 Outline { get { return this.outline; } set { this.outline = value; } }
    }
}
