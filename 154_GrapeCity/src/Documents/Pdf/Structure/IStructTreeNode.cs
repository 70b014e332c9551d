namespace GrapeCity.Documents.Pdf.Structure
{
    /// <summary>A node of the structure tree that can find the tree's root.</summary>
    internal interface IStructTreeNode
    {
        StructTreeRoot GetStructTreeRoot();
    }
}
