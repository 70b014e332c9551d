/*
 * Two writers with identical behavior that differ only in element name, legacyDrawing and
 * legacyDrawingHF. Each writes a single r:id attribute built from its own NextRelId counter, which
 * the caller sets before writing.
 */
namespace GrapeCity.Documents.Excel
{
    internal class VmlDrawingStep : XmlPart, IPartWriter
    {
        private int idCounter;

        public VmlDrawingStep() : base("legacyDrawing")
        {
        }

        public int NextRelId
        {
            get
            {
                return this.idCounter;
            }
            set
            {
                this.idCounter = value;
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // The post-increment writes the current value and then advances it, so a counter of 1
            // writes "rId1" and leaves 2.
            writer.WriteAttribute("r:id", "rId" + NextRelId++);
        }
    }

    internal class LegacyDrawingStep : XmlPart, IPartWriter
    {
        private int idCounter;

        public LegacyDrawingStep() : base("legacyDrawingHF")
        {
        }

        public int NextRelId
        {
            get
            {
                return this.idCounter;
            }
            set
            {
                this.idCounter = value;
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // Uses a separate counter from VmlDrawingStep, so each instance needs its own
            // NextRelId set.
            writer.WriteAttribute("r:id", "rId" + NextRelId++);
        }
    }
}
