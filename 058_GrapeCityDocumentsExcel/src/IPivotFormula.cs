namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a calculated item in one or more PivotTable fields.
/// </summary>
public interface IPivotFormula
{
    /// <summary>
    /// Returns the formula of the calculated item.
    /// </summary>
    string Formula { get; }

    /// <summary>
    /// Returns or sets the calculated item's index value.
    /// </summary>
    int Index { get; set; }

    /// <summary>
    /// Returns the calculated item's name.
    /// </summary>
    string Name { get; }
}
