using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a metadata dictionary object.
	/// </summary>
	public interface IMetadataDictionaryEntry
	{
		/// <summary>
		/// Gets the <see cref="IReportItem">IReportItem</see> object attached to the entry. 
		/// </summary>
		/// <value>
		/// An <see cref="IReportItem">IReportItem</see> object that is currently attached to to this entry.
		/// </value>
		IReportItem ReportItem {get;}

		/// <summary>
		/// Gets and Sets the area of the <see cref="ILayoutArea">ILayoutArea</see> object currently attached to this entry. 
		/// </summary>
		/// <value>
		/// A previously stored and currently attached <see cref="ILayoutArea">ILayoutArea</see> object.
		/// </value>
		ILayoutArea LayoutArea{get;set;}

		/// <summary>
		/// Gets the visual rectangle for the metadata entry.
		/// </summary>
		/// <value>
		/// A visual rectangle.
		/// </value>
        RectangleFEx VisualRectangle { get; }
		
		/// <summary>
		/// Gets the contents of the <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object.
		/// </summary>
		/// <value>
		/// An <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object.
		/// </value>
		object Contents {get;}

		/// <summary>
		/// Gets and Sets the name of this instance of <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object. 
		/// </summary>
		/// <value>
		/// A string that specifies the name of this instance.
		/// </value>
		string Name{get;set;}

		/// <summary>
		/// Gets the ID of the current <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object. 
		/// </summary>
		/// <value>
		/// ID String representing this instance of <see cref="IMetadataDictionaryEntry">IMetadataDictionaryEntry</see> object.
		/// </value>
		string ID{get;}
	}
}
