using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a List report item instance during rendering.</summary>
	public interface IList : IDataRegion, IFixedSizeItem
	{
		/// <summary>
		/// Gets a collection of report items that represents list contents' (columns and/or grouping).
		/// </summary>
		IEnumerable<IListContent> Contents { get; }

		/// <summary>
		/// Gets a value indicating whether the list object can grow horizontally
		/// </summary>
		bool CanGrowHorizontally { get; }

		/// <summary>
		/// Gets a value indicating whether the list is consuming the white space of the report.
		/// </summary>
		bool ConsumeWhiteSpace { get; }
	}
}
