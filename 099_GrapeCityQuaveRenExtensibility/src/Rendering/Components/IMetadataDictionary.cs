using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies a collection class that holds metadata items dictionaries.
	/// </summary>
	public interface IMetadataDictionary : IMetadataDictionaryEntry
	{
		/// <summary>
		/// Add a dictionary entry to the collection.
		/// </summary>
		/// <param name="entry">
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> entry to the collection.
		/// </param>
		void Add(IMetadataDictionaryEntry entry); 

		/// <summary>
		/// Add an entry to the collection, specifying whether or not the entry allows duplicates. 
		/// </summary>
		/// <param name="entry">
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> entry.
		/// </param>
		/// <param name="allowDuplicate">
		/// Whether or not this entry allows duplicates.
		/// </param>
		void Add(IMetadataDictionaryEntry entry, bool allowDuplicate); 
		
		/// <summary>
		/// Merges an entry to an existing entry.
		/// </summary>
		/// <param name="entry">
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> entry.
		/// </param>
		/// <param name="mergeWith">
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> entry.
		/// </param>
		void Merge(IMetadataDictionaryEntry entry, IMetadataDictionaryEntry mergeWith);

		/// <summary>
		/// Removes an entry based on its ID number.
		/// </summary>
		/// <param name="id">
		/// ID of entry to be removed.
		/// </param>
		void Remove(string id);

		/// <summary>
		/// Gets the number of objects in the collection.
		/// </summary>
		int Count {get;}

		/// <summary>
		/// Gets an <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object by ID.
		/// </summary>
		/// <param name="id">
		/// ID number of the <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object in the collection.
		/// </param>
		/// <value>
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object.
		/// </value>
		IMetadataDictionaryEntry this[string id] {get;}

		/// <summary>
		/// Gets an <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object by index number.
		/// </summary>
		/// <param name="index">
		/// Index number of the <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object in the collection.
		/// </param>
		/// <value>
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object.
		/// </value>
		IMetadataDictionaryEntry this[int index] {get;}

		/// <summary>
		/// Finds an <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object by matching the name.
		/// </summary>
		/// <param name="name">
		/// Name String to match to an <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object in the collection.
		/// </param>
		/// <returns>
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object.
		/// </returns>
		IMetadataDictionaryEntry FindEntryByName(string name);

		/// <summary>
		/// Returns the area from point.
		/// </summary>
		/// <param name="fromPoint">From point.</param>
		/// <returns></returns>
		IMetadataDictionaryEntry AreaFromPoint(PointFEx fromPoint);

		/// <summary>
		/// Enumerates from a SortedList object.
		/// </summary>
		/// <returns>An enumerator of an implemented entry collection.</returns>
		IEnumerator GetEnumerator();

		/// <summary>
		/// Gets the contents of the dictionary.
		/// </summary>
		new object Contents {get;}

		/// <summary>
		/// Gets and Sets the name of the dictionary.
		/// </summary>
		new string Name{get;set;}

		/// <summary>
		/// Gets the ID of the dictionary.
		/// </summary>
		new string ID{get;}

		/// <summary>
		/// Gets the visual rectangle for the dictionary.
		/// </summary>
		new RectangleFEx VisualRectangle { get; }

		/// <summary>
		/// Gets and Sets the <see cref="ILayoutArea">ILayoutArea</see> object attached to the dictionary.
		/// </summary>
		new ILayoutArea LayoutArea{get;set;}

		/// <summary>
		/// Gets the <see cref="IReportItem">IReportItem</see> object attached to the dictionary.
		/// </summary>
		new IReportItem ReportItem {get;}
	}
}
