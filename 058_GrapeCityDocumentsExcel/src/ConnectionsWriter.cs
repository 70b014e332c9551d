/*
 * Copies the workbook's Thumbnail string, when it is set, verbatim into xl/connections.xml as
 * UTF-8; a null value writes no part.
 */
using System.IO;
using System.Text;
namespace GrapeCity.Documents.Excel
{
  internal static class ConnectionsWriter
  {
    internal static void WriteConnections(IPackageArchive a, WorkbookDocument b)
    {
      if (b.Thumbnail == null)
        return;
      IPackageEntry entry = a.GetEntry("xl/connections.xml");
      using (Stream str = entry.OpenStream())
      {
        StreamWriter streamWriter = new StreamWriter(str, Encoding.UTF8);
        streamWriter.Write(b.Thumbnail);
        // Flush pushes the buffered text into the stream before the stream is disposed, since the
        // StreamWriter itself is never disposed.
        streamWriter.Flush();
      }
    }
  }
}
