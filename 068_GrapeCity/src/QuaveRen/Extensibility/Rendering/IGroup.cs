using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a data group of a report item.
	/// </summary>
	public interface IGroup : IDocumentMapItem
	{
		/// <summary>
		/// Gets the name of the group.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the name of the data collection.
		/// </summary>
		string DataCollectionName { get; }

		/// <summary>
		/// Gets the name of the data element.
		/// </summary>
		string DataElementName { get; }

		/// <summary>
		/// Gets the data element output mode.
		/// </summary>
		DataElementOutput DataElementOutput { get; }

		/// <summary>
		/// Gets a value indicating whether a page break follows the group.
		/// </summary>
		bool PageBreakAtEnd { get; }

		/// <summary>
		/// Gets a value indicating whether a page break precedes the group.
		/// </summary>
		bool PageBreakAtStart { get; }

		/// <summary>
		/// Gets a value indicating whether the group is hidden.
		/// </summary>
		bool Hidden { get; }

		/// <summary>
		/// Gets the value of the group label.
		/// </summary>
		object LabelValue { get; }

		/// <summary>
		/// Gets the custom information of the group.
		/// </summary>
		string Custom { get; }

		/// <summary>
		/// Gets the custom properties of the group.
		/// </summary>
		CustomPropertyCollection CustomProperties { get; }
	}
}
