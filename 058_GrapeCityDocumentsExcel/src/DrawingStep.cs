/*
 * Writes a drawing element that refers to its relationship through an r:id built from the
 * NextRelId counter, which the caller sets before writing.
 */
namespace GrapeCity.Documents.Excel
{
    internal class DrawingStep : XmlPart, IPartWriter
    {
        private int idCounter;

        public DrawingStep() : base("drawing")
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
            // The post-increment writes the current value and then advances it, so NextRelId 3
            // writes "rId3" and leaves the counter at 4.
            writer.WriteAttribute("r:id", "rId" + NextRelId++);
        }
    }
}
