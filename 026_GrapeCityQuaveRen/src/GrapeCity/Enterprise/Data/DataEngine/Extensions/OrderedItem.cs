namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
	public struct OrderedItem<T>
	{
		public readonly int Index;
		public readonly T Item;

		public OrderedItem(int index, T item)
		{
			Index = index;
			Item = item;
		}
	}
}
