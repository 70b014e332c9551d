/// <summary>
/// Holds one shared customizer instance, created once, which SR consults before resources.
/// </summary>
internal static class ResourceCustomizerLocator
{
    internal static readonly Infragistics.Documents.Excel.ExcelResourceCustomizer Customizer = new Infragistics.Documents.Excel.ExcelResourceCustomizer();
}
