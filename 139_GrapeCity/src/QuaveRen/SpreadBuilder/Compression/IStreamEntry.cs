/*
 * An Entry that also reports its size as an int.
 */
using NPOI.POIFS.FileSystem;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IStreamEntry : Entry
    {
        int Size
        {
            get;
        }
    }
}
