/*
 * Static WriteArray inputs for the external link and book elements, plus their relation id prefix.
 */
namespace GrapeCity.Documents.Excel
{
    internal class RelationshipConstants
    {
		public RelationshipConstants()
		{
		}

		public static int[] ExternalLinkTypes = new int[] { 13, 14, 1, 21 };
		public static int[] ExternalBookTypes = new int[] { 8 };
		public static string RelationIdPrefix = "r_";
	}
}
