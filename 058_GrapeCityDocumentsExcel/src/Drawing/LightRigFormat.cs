namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The 3-D format part ShapeThreeDFormat keeps in a field of this type and copies in Clone; no file
    /// sets or reads it, so it holds no members.
    /// </summary>
    internal enum LightRigFormat
    {
    }
}
