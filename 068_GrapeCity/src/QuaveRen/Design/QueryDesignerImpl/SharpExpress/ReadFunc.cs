/*
 * Delegate with the same shape as Stream.Read: a buffer, a start offset and a byte count,
 * returning an int.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal delegate int ReadFunc(byte[] buffer, int offset, int count);
}
