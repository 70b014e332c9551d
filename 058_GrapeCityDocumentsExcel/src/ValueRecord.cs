/*
 * One record: the position of its RecordType in ValueTable.Types, plus its field values as
 * strings.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ValueRecord
	{
		public int Index;

		public System.Collections.Generic.List<string> Fields = new System.Collections.Generic.List<string>();

		public ValueRecord()
		{
		}

		public ValueRecord(int index)
		{
			this.Index = index;
		}
	}
}
