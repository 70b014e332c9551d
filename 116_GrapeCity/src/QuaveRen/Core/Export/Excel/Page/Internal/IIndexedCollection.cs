/*
 * Pairs items that report an integer Index with a collection exposing them through an integer
 * indexer and Count.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal interface IIndexedItem
	{
		int Index
		{
			get;
		}
	}
	internal interface IIndexedCollection
	{
		IIndexedItem this[int index]
		{
			get;
		}
		int Count
		{
			get;
		}
	}
}
