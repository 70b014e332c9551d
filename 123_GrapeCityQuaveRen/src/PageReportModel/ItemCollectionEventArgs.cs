/*
 * Carries a collection item and its index, both set once in the constructor and read-only
 * afterwards.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	internal sealed class ItemCollectionEventArgs<T>
	{
		public ItemCollectionEventArgs(int index, T value)
		{
			Index = index;
			Value = value;
		}

		public T Value { get; private set; }
		public int Index { get; private set; }
	}
}
