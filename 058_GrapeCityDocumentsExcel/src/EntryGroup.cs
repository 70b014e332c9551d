/*
 * Data holder: a list of EntryLink items with an id, a level and a parent kind.
 */
namespace GrapeCity.Documents.Excel
{
	internal class EntryGroup
	{
		public System.Collections.Generic.List<EntryLink> Items = new System.Collections.Generic.List<EntryLink>();

		public int Id;

		public int Level;

		public ComparisonKind Parent;
	}
}
