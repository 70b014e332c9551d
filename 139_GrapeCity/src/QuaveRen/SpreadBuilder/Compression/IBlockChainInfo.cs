namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IBlockChainInfo
    {
        /// <summary>
        /// Measures and supplies the number of blocks.
        /// </summary>
        int CountBlocks
        {
            get;
        }

        int StartBlock
        {
            set;
        }
    }
}
