/*
 * Metadata part tagged with the type string XLDAPR that holds a list of DynamicArrayFlags entries.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DynamicArrayPart : MetadataPart
	{
		public System.Collections.Generic.List<DynamicArrayFlags> Entries = new System.Collections.Generic.List<DynamicArrayFlags>();

		public DynamicArrayPart()
		{
			this.PartType = "XLDAPR";
		}
	}
}
