/*
 * Groups one entry's header, body, size, anchor position, index and reference kind.
 */
namespace GrapeCity.Documents.Excel
{
	internal class MetadataEntry
	{
		public ImageRecord Header;

		public EntryGroup Body;

		public EntrySize Extent;

		public EntryPosition Anchor;

		public int Index;

		public ValueKind3 Reference;
	}
}
