namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a text item report.
	/// </summary>
	public interface ITextItem : IReportItem
	{
		/// <summary>
		/// Gets the style, whether attribute or element.
		/// </summary>
		DataElementStyle DataElementStyle{get;}
        
        /// <summary>
        /// Gets the value of the text item.
        /// </summary>
		object Value{get;}
        
        /// <summary>
        /// Gets the value of the text item as in XML
        /// </summary>
		string ContentValue{get;}
	}
}
