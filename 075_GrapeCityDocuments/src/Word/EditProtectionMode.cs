/*
 * Codes editing restriction modes 0 to 4. Zero, and so any unset value, is NoProtection.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum EditProtectionMode
    {
        NoProtection = 0,
        AllowOnlyReading = 1,
        AllowOnlyComments = 2,
        AllowOnlyRevisions = 3,
        AllowOnlyFormFields = 4,
    }
#pragma warning restore 1591
}
