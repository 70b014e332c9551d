/*
 * A rectangle of four 16-bit values, read from a stream in the order left, top, right, bottom;
 * Pack = 2 keeps the struct at 8 bytes with no padding.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace DataDynamics.GDI.Metafiles.WMF
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 2)]
    internal struct PWMFRect16
    {
        public static PWMFRect16 Read(BinaryReader reader)
        {
            var rect = new PWMFRect16
            {
                Left = reader.ReadInt16(),
                Top = reader.ReadInt16(),
                Right = reader.ReadInt16(),
                Bottom = reader.ReadInt16()
            };
            return rect;
        }

        public short Left;
        public short Top;
        public short Right;
        public short Bottom;
    }
}
