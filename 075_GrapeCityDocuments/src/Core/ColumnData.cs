/*
 * Holds one column's distinct values in first-seen order and maps each value back to its position;
 * DataTableSource fills both while building its row indexes.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Core
{
	internal class ColumnData
	{
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public List<object> Values
		{
			get
			{
				return this.values;
			}
		}

		public Dictionary<object, int> ValueIndexes
		{
			get
			{
				return this.valueIndexes;
			}
		}

		public ColumnData(string name)
		{
			this.name = name;
		}

		private readonly string name;

		private readonly List<object> values = new List<object>();

		private Dictionary<object, int> valueIndexes = new Dictionary<object, int>();
	}
}
