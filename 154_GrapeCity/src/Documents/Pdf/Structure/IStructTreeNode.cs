using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Structure
{
    /// <summary>A node of the structure tree (a PDF object: the root or an element) that can find the tree's root.</summary>
    internal interface IStructTreeNode : IPdfObject
    {
        StructTreeRoot GetStructTreeRoot();
    }
}
