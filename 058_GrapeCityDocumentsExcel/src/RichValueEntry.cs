/*
 * Holds one integer index; MetadataBuilder creates one per index passed to AddRichValuePart.
 */
namespace GrapeCity.Documents.Excel
{
	internal class RichValueEntry
	{
		public int Index;
	}
}
