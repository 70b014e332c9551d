using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the operation to get the renderer specific means of prepared formatted text, such as Rtf or Html. 
	/// </summary>
	public interface IFormattedText
	{
		/// <summary>
		/// Generates the HTML markup, i.e. plain text plus HTML related formating.
		/// </summary>
		/// <param name="formattedTextArea">The area <see cref="ILayoutArea"/> to generate HTML from. 
		/// If null then every block inside ignores the constraints of its <see cref="ILayoutArea">formatted text's layout area</see>.</param>
		/// <returns>
		/// Returns a string of HTML markup.
		/// </returns>
		string GenerateHtml(ILayoutArea formattedTextArea);
		
		/// <summary>
		/// Generates the HTML markup, i.e. plain text plus HTML related formating, without start and end tags.
		/// </summary>
		/// <param name="formattedTextArea">The area <see cref="ILayoutArea"/> to generate HTML from.
		/// If null then every block inside ignores the constraints of its <see cref="ILayoutArea">formatted text's layout area</see>.</param>
		/// <returns>
		/// Returns a string of XHTML markup for the inner elements.
		/// </returns>
		string GenerateInnerXhtml(ILayoutArea formattedTextArea);
		
		/// <summary>
		/// Gets the metafile representing the prepared formatted text.
		/// </summary>
		/// <returns>
		/// A byte stream containing the metafile.
		/// </returns>
		System.IO.Stream GetMetafile();
	}
}
