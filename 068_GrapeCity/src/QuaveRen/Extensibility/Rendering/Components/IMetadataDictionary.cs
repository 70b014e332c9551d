using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents meta data collection of meta data dictionary entries for report item categories.
	/// </summary>
	public interface IMetadataDictionary : IMetadataDictionaryEntry, IEnumerable<IMetadataDictionaryEntry>
	{
		/// <summary>
		/// Adds meta data entry to the data dictionary.
		/// </summary>
		/// <param name="entry">Meta data entry in report item category.</param>
		void Add(IMetadataDictionaryEntry entry);

		/// <summary>
		/// Gets the entry for unique Id.
		/// </summary>
		IMetadataDictionaryEntry this[string id] { get; }
	}
	/// <summary>
	/// Represents a meta data report object for nonunique report item category name.
	/// </summary>
	public interface IMetadataDictionaryEntry : IMetadataEntry
	{
		/// <summary>
		/// Gets the report item related to this entry.
		/// </summary>
		IReportItem ReportItem { get; }

		/// <summary>
		/// Gets or sets the layout area for this entry.
		/// </summary>
		ILayoutArea LayoutArea { get; set; }

		/// <summary>
		/// Gets information, that the report item created in a detail area.
		/// This information is taken into account when you enter the sorted records for the grouping.
		/// </summary>
		new object Contents { get; }

		/// <summary>
		/// Gets the nonunique report item category name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the unique Id.
		/// </summary>
		string ID { get; }

	}

	/// <summary>
	/// Defines content type for metadata entry.
	/// </summary>
	public interface IMetadataEntry
	{
		/// <summary>
		/// Gets the node name that will be output by renderer.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Gets the node program ID in the output XML file.
		/// </summary>
		string ID { get; }
		/// <summary>
		/// Gets the entry content.
		/// </summary>
		object Contents { get; }
		/// <summary>
		/// Gets the entry content type.
		/// </summary>
		MetadataType ContentType { get; }
	}
}
