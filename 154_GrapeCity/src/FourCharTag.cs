/*
 * Holds a four-byte tag as separate bytes.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with Pack = 1 keeps Byte0 to Byte3 in order with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct FourCharTag
{
    public byte Byte0;
    public byte Byte1;
    public byte Byte2;
    public byte Byte3;
}
