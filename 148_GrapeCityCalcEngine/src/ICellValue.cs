namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Marks a value object that a cell can hold as its value (a rich value, a formatted value).
    /// </summary>
    public interface ICellValue
    {
    }
}
