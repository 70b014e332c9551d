namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The texture kind FillFormat keeps in a field of this type and copies in Clone; no file sets or
    /// reads it, so it holds no members.
    /// </summary>
    internal enum TextureType
    {
    }
}
