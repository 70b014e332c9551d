/*
 * Packed six-byte id: a ushort group id followed by a uint shape number.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ShapeId
    {
		internal ushort GroupId;

		internal uint ShapeNumber;
    }
}
