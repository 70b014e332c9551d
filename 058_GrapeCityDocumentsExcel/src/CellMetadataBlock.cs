/*
 * Plain holder pairing a list of MetadataEntry items with a separately stored integer count.
 */
namespace GrapeCity.Documents.Excel
{
	internal class CellMetadataBlock
	{
		public System.Collections.Generic.List<MetadataEntry> Items = new System.Collections.Generic.List<MetadataEntry>();

		public int Count;
	}
}
