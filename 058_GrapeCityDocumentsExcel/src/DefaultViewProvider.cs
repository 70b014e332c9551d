namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The view provider of a workbook made by the public constructors: each workbook model gets
    /// a formula engine of its own.
    /// </summary>
    internal class DefaultViewProvider : IViewProvider
    {
        public ISheetViewState GetViewState() => new FormulaEngine();
    }
}
