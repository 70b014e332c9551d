/*
 * Holds a TitleModel and an extension list in two plain fields, both null until assigned, with no
 * logic of its own.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartRef
    {
        private TitleModel anchorPoint;
        private ExtensionList frameShape;
        public TitleModel AnchorPoint { get {return this.anchorPoint;} set {this.anchorPoint = value;} }
        public ExtensionList FrameShape { get {return frameShape;} set {this.frameShape = value;} }
    }
}
