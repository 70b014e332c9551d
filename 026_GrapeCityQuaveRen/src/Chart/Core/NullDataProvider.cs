/*
 * Empty series provider shared through the single Instance: Count is zero, every index reads as
 * both empty and null, and the indexer returns 0 whatever the index. SeriesDataProxy holds it in
 * place of a null provider and compares against it.
 */
namespace GrapeCity.QuaveRen.Chart.Core
{
    internal sealed class NullDataProvider:ISeriesDataProvider
    {
        private NullDataProvider() {}
        public static readonly ISeriesDataProvider Instance = new NullDataProvider();
        #region Implementation of ISeriesDataProvider
        public int Count { get { return 0; } }
        public double this[int index] { get { return 0; } }
        public bool IsEmpty(int index) { return true; }
        public bool IsNull(int index) { return true; }
        #endregion
        #region Implementation of IDataChangeObserver
        public int DataGeneration { get { return 0; } }
        #endregion

        public bool IsDateTime { get { return false; } }
    }
}
