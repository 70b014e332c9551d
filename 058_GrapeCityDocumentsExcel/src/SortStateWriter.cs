/*
 * Writes a sortState element by passing its AutoFilter to AutoFilterStep.WriteSortState, so a null
 * sorter or one with no columns writes nothing.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SortStateWriter : XmlPart
    {
        private readonly AutoFilter sorter;
        public SortStateWriter(AutoFilter Sorter) : base("sortState")
        {
            this.sorter = Sorter;
        }

        public override void WriteXml(XmlWriterBase writer)
        {
            // IsInline is set before the delegation, even when WriteSortState then writes nothing.
            writer.IsInline = this.IsVisible;
            AutoFilterStep.WriteSortState(writer, this.sorter);
        }
    }
}
