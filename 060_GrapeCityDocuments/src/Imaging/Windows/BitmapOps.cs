using System.IO;
using System.Reflection;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// Small helpers the Windows imaging classes share.
  /// </summary>
  internal static class BitmapOps
  {
    /// <summary>
    /// Gives the value limited to the range from min to max.
    /// </summary>
    internal static int Clamp(int value, int min, int max)
    {
      return value < min ? min : value > max ? max : value;
    }

    /// <summary>
    /// The manifest resource whose name ends with the given name, or null.
    /// </summary>
    internal static Stream GetResourceStream(Assembly assembly, string name)
    {
      return BitFlags.GetResourceStream(assembly, name);
    }

    /// <summary>
    /// Reads count bytes from the stream's current position.
    /// </summary>
    internal static byte[] ReadStream(Stream stream, int count)
    {
      return BitFlags.ReadBytes(stream, count);
    }
  }
}
