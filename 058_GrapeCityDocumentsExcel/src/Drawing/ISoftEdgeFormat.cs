namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The soft-edge format of a shape (implemented by SoftEdgeEffect, which declares no members of
    /// its own beyond the model conversion).
    /// </summary>
    public interface ISoftEdgeFormat
    {
    }
}
