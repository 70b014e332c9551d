using System.Collections;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Describes a collection of <see cref="ToolboxItemConfig"/> objects.
	/// </summary>
	public sealed class ToolboxItemConfigCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolboxItemConfigCollection"/> class.
		/// </summary>
		public ToolboxItemConfigCollection(ToolboxItemConfig[] items)
		{
			// Items are copied once; the collection stays read-only afterwards. A null array
			// throws here.
			foreach (var item in items)
			{
				InnerList.Add(item);
			}
		}

		/// <summary>
		/// Gets <see cref="ToolboxItemConfig"/> of a collection by index.
		/// </summary>
		/// <param name="index">Index by which to get a <see cref="ToolboxItemConfig"/>.</param>
		public ToolboxItemConfig this[int index] => (ToolboxItemConfig)InnerList[index];
	}

}
