/*
 * Reader contract for primitives: signed and unsigned bytes and shorts, ints, longs, doubles, and
 * filling byte arrays; unsigned reads return int so their full range fits.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IDataInput
    {
        int Available();
        int ReadByte();
        int ReadUByte();
        short ReadShort();
        int ReadUShort();
        int ReadInt();
        long ReadLong();
        double ReadDouble();
        void ReadFully(byte[] buf);
        void ReadFully(byte[] buf, int off, int len);
    }
}
