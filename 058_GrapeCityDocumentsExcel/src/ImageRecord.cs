/*
 * Data holder for an image: id, name, offset and length, optional data and thumbnail bytes with
 * presence flags, a link list, and hidden and locked flags.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ImageRecord
	{
		public int Id;

		public System.Collections.Generic.List<EntryLink> Entries = new System.Collections.Generic.List<EntryLink>();

		public string Name;

		public int Offset;

		public int Length;

		public byte[] Data;

		public byte[] Thumbnail;

		public bool HasData;

		public bool HasThumbnail;

		public bool IsHidden;

		public bool IsLocked;
	}
}
