/*
 * Codes the format of stored font data. Zero, the default, is FontData.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontDataType
    {
        FontData = 0,
        TrueTypeFont = 1,
        ObfuscatedTrueTypeFont = 2,
    }
#pragma warning restore 1591
}
