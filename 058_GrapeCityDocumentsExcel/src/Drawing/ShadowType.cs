namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Preset shadow kinds.
    /// </summary>
    public enum ShadowType
    {
        Shadow1,
        Shadow2,
        Shadow3,
        Shadow4,
        Shadow5,
        Shadow6,
        Shadow7,
        Shadow8,
        Shadow9,
        Shadow10,
        Shadow11,
        Shadow12,
        Shadow13,
        Shadow14,
        Shadow15,
        Shadow16,
        Shadow17,
        Shadow18,
        Shadow19,
        Shadow20,
    }
}
