/*
 * Codes ligature sets as plain indexes 0 to 15, not bit flags. Each combination has its own value,
 * so Standard | Contextual gives 3, which is Historical, not StandardContextual (5).
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum Ligatures
    {
        None = 0,
        Standard = 1,
        Contextual = 2,
        StandardContextual = 5,

        Historical = 3,
        StandardHistorical = 6,
        ContextualHistorical = 7,
        StandardContextualHistorical = 11,

        Discretional = 4,
        StandardDiscretional = 8,
        ContextualDiscretional = 9,
        StandardContextualDiscretional = 12,

        HistoricalDiscretional = 10,
        StandardHistoricalDiscretional = 13,
        ContextualHistoricalDiscretional = 14,

        All = 15
    }
#pragma warning restore 1591
}
