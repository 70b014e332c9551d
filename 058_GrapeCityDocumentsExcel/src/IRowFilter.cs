namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Decides, for one cell and its value, whether the filter accepts it within the given calc
    /// context.
    /// </summary>
    internal interface IRowFilter
    {
        // Checks if the conditional format has been applied.
        // This does not check if a conditional format is actually visible (e.g. if a conditional format is activated and the style is available, the check results true).
        bool Accept(CalcContext3 context, int row, int column, object value, bool flag);
    }
}
