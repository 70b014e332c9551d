namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
    /// <summary>A node of a recognised logical structure that can find the whole structure.</summary>
    internal interface ILogicalStructureNode
    {
        LogicalStructure GetLogicalStructure();
    }
}
