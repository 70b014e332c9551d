/*
 * Data holder linking to an integer target, with an on/off flag.
 */
namespace GrapeCity.Documents.Excel
{
	internal class EntryLink
	{
		public int Target;

		public bool IsActive;
	}
}
