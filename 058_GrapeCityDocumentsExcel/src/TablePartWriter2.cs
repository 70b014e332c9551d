/*
 * Writes a tablePart element whose r:id comes from its own NextRelId counter, using a
 * post-increment, so a counter of 2 writes "rId2" and leaves 3.
 */
namespace GrapeCity.Documents.Excel
{
    internal class TablePartWriter2 : XmlPart, IPartWriter
    {
        private int idCounter;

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

        public TablePartWriter2() : base("tablePart")
        {
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            writer.WriteAttribute("r:id", "rId" + NextRelId++);
        }
    }
}
