using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a group object.
	/// </summary>
	public interface IGroup:IDocumentMapItem
	{
		/// <summary>
		/// Gets a group name.
		/// </summary>
		string Name { get;}

		/// <summary>
		/// Gets a data collection name.
		/// </summary>
		string DataCollectionName { get;}

		/// <summary>
		/// Gets the name of the data element.
		/// </summary>
		string DataElementName { get;}

		/// <summary>
		/// Gets a value indicating how a group producing data element will be exported.
		/// </summary>
		DataElementOutput DataElementOutput { get;}

		/// <summary>
		/// Gets a value indicating that page is broken on the end of group.
		/// </summary>
		bool PageBreakAtEnd { get;}

		/// <summary>
		/// Gets a value indicating that page is broken on the beginning of group.
		/// </summary>
		bool PageBreakAtStart { get;}

		/// <summary>
		/// Gets a value indicating that group is hidden.
		/// </summary>
		bool Hidden { get;}

		/// <summary>
		/// Gets group value.
		/// </summary>
		object LabelValue { get;}

		/// <summary>
		/// Gets an optional user provided custom value.
		/// </summary>
		string Custom { get;}

		/// <summary>
		/// Gets the collection of custom properties attached to the group, alongside the single
		/// &lt;see cref="Custom"/&gt; string value.
		/// </summary>
		CustomPropertyCollection CustomProperties { get;}
	}
}
