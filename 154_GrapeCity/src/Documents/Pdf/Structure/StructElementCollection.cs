/*
 * Typed view of StructElement items over a StructTreeItemCollection, used for
 * StructElement.Children.
 */
namespace GrapeCity.Documents.Pdf.Structure
{
    public class StructElementCollection : StructTreeItemCollectionWrapper<StructElement>
    {
        internal StructElementCollection(StructTreeItemCollection i_Items) : base(i_Items)
        {
        }
    }
}
