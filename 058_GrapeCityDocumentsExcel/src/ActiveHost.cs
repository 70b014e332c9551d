/*
 * Lets a host open a file at a path as a Stream.
 */
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal interface ActiveHost
    {
        Stream OpenFile(string path);
    }
}
