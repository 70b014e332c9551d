namespace GrapeCity.Documents.Pdf.Structure
{
    internal class StructElementCollection : StructTreeItemCollectionWrapper<StructElement>
    {
        internal StructElementCollection(StructTreeItemCollection i_Items) : base(i_Items)
        {
        }
    }
}
