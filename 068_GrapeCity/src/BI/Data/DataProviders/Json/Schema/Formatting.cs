/*
 * Selects whether output is left unformatted or indented.
 */
namespace GrapeCity.BI.Data.DataProviders.Json.Schema
{
    public enum Formatting
    {
        None,
        Indented
    }
}
