/*
 * Base for metadata parts: a type string set by derived constructors, plus a name.
 */
namespace GrapeCity.Documents.Excel
{
	internal class MetadataPart
	{
		public string PartType;

		public string PartName;
	}
}
