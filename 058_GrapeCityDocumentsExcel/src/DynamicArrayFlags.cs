/*
 * Two boolean flags for one entry; MetadataBuilder adds one with IsDynamic true and IsAnchor
 * false.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DynamicArrayFlags
	{
		public bool IsDynamic;

		public bool IsAnchor;
	}
}
