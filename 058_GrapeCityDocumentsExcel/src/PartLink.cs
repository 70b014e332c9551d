/*
 * Points at a part by index, plus a position inside it; MetadataBuilder fills these.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PartLink
	{
		public int PartIndex;

		public int Position;
	}
}
