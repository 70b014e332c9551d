/*
 * Print scaling preference: None (value 0) or the application default.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum PrintScaling
    {
        None,
        AppDefault,
    }
}
