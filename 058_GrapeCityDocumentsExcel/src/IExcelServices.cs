/*
 * Holds eight service objects typed as object, covering styles, packaging, calendars, colors,
 * encryption, streams and parts.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IExcelServices
    {
        object Styles { get; }
        object PackageFactory { get; }
        object Calendars { get; }
        object ColorMap { get; }
        object Encryptor { get; }
        object FileStreams { get; }
        object PartSource { get; }
        object PartHandler { get; }
    }
}
