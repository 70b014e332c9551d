/*
 * Lets callers open a Stream on demand through a single method.
 */
using System.IO;

namespace GrapeCity.Documents.OpenType
{
    internal interface IStreamProvider
    {
        Stream OpenStream();
    }
}
