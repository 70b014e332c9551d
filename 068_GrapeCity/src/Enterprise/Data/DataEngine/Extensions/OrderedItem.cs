/*
 * Pairs a value with an integer position in readonly fields.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
	public struct OrderedItem<T>
	{
		public readonly int Index;
		public readonly T Item;

		public OrderedItem(int index, T item)
			: this()
		{
			Index = index;
			Item = item;
		}
	}
}
