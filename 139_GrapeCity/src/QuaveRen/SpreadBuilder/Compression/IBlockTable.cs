/*
 * Contract for a block table: Zap and Remove act on an index, FetchBlocks returns block arrays,
 * BlockCount counts, BAT is settable.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IBlockTable
    {
        void Zap(int index);
        IDataBlock Remove(int index);
        IDataBlock[] FetchBlocks(int startBlock, int headerPropertiesStartBlock);
        ai BAT
        {
            set;
        }
        int BlockCount();
    }
}
