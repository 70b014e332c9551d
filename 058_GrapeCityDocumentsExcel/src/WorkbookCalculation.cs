using GrapeCity.Documents.Excel;

/// <summary>
/// The calcPr calculation mode of the workbook (the other calcPr settings live on the
/// calculation engine). Global, as IWorkbook2 names its type (there global::StyleCollection, which
/// clashed with the style collections). Written from the xlsx and JSON readers and writers.
/// </summary>
internal class WorkbookCalculation
{
    public CalculationMode CalculationMode = CalculationMode.Automatic;
}
