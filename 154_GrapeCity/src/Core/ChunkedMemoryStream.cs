using System.IO;

namespace GrapeCity.Core
{
    /// <summary>
    /// A workbook's bytes held in memory: the ribbon bar's Open takes one (with the Excel flag and calc features) as
    /// its source, and the designer's serializer drops the cast to it. Its callers use only its Stream members.
    /// </summary>
    public class ChunkedMemoryStream : MemoryStream
    {
    }
}
