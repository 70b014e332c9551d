/*
 * Static values shared by the pivot table writers: int arrays passed to WriteArray for the
 * definition, location and field extensions, attribute and tag names, and the relationship type
 * for the pivot cache definition.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PivotTableConstants
    {
		public PivotTableConstants()
		{
		}

		public static int[] PivotTableDefinitionIds = new int[] { 13, 14, 8, 16, 15 };
		public static int[] LocationIds = new int[] { 28, 1 };
		public static int[] PivotFieldIds = new int[] { 63, 1 };
		public static string RelationIdPrefix = "r_";
		public static string ValueTag = "v";
		public static string FormulaTag = "f";
		public static string CountAttribute = "count";
		public static string RowAttribute = "r";
		public static string PivotCacheDefinitionRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition";
	}
}
