/*
 * Keeps a list of class items, preallocated to a capacity, whose ToString prints the item count
 * and then every item's own text.
 */
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal class DebugList<T> : List<T> where T : class
	{
		public DebugList(int capacity) : base(capacity)
		{

		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("\tLine Count: {0}\r\n", this.Count);
			// Items are joined with no separator, and each item must be non-null because its
			// ToString is called directly.
			this.ForEach(data => sb.AppendFormat("{0}", data.ToString()));
			return sb.ToString();
		}
	}
}
