using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    /// <summary>Array comparison of colour components, as the colour spaces call it.</summary>
    internal static class HexUtils
    {
        internal static bool ba<T>(T[] a, T[] b) => OpenType.BitFlags.ArraysEqual(a, b);
    }
}
