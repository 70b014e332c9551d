namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a column.
/// </summary>
public interface ITableColumn
{
    /// <summary>
    /// Returns the index.
    /// </summary>
    int Index { get; }

    /// <summary>
    /// Returns or sets the name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Returns or sets the total row calculation.
    /// </summary>
    TotalsCalculation TotalsCalculation { get; set; }

    /// <summary>
    /// Returns the total row cell.
    /// </summary>
    IRange Total { get; }

    /// <summary>
    /// Deletes this column.
    /// </summary>
    void Delete();

    /// <summary>
    /// Returns the data body range.
    /// </summary>
    IRange DataBodyRange { get; }

    /// <summary>
    /// Returns the range containing this column.
    /// </summary>
    IRange Range { get; }

    /// <summary>
    /// Returns or sets the data field of this column.
    /// </summary>
    string DataField { get; set; }
}
