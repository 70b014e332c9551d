using System.IO;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>An image that can encode itself as JPEG at the given quality.</summary>
    internal interface IJpegEncodable
    {
        MemoryStream ToStream(int quality);
    }
}
