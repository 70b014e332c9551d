/*
 * A read-only collection of ToolboxItemConfig entries, addressed by index and filled once from an
 * array in its order.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Configuration
{
	public sealed class ToolboxItemConfigCollection : ReadOnlyCollectionBase
	{
		public ToolboxItemConfigCollection(ToolboxItemConfig[] items)
		{
			// A null array throws here, while null elements are kept as entries.
			foreach (ToolboxItemConfig item in items)
			{
				InnerList.Add(item);
			}
		}

		public ToolboxItemConfig this[int index]
		{
			get
			{
				return (ToolboxItemConfig)InnerList[index];
			}
		}
	}
}
