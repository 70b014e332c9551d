namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a spark line object.
/// </summary>
public interface ISparkLineObject
{
    /// <summary>
    /// Serializes this sparkline object to a JSON string.
    /// </summary>
    string ToJson();
}
