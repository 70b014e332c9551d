/*
 * Metadata part tagged XLRICHVALUE that holds one RichValueEntry per index given to
 * MetadataBuilder.AddRichValuePart.
 */
namespace GrapeCity.Documents.Excel
{
	internal class RichValuePart : MetadataPart
	{
		public System.Collections.Generic.List<RichValueEntry> Entries = new System.Collections.Generic.List<RichValueEntry>();

		public RichValuePart()
		{
			this.PartType = "XLRICHVALUE";
		}
	}
}
