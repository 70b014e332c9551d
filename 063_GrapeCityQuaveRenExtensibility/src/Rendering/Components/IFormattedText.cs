using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Layout;

	/// <summary>
	/// Provides access to rendering procedure of formatted text into different formats.
	/// </summary>
	public interface IFormattedText
	{
		/// <summary>
		/// Generates full HTML for formatted text.
		/// </summary>
		/// <param name="formattedTextArea">Rendered content.</param>
		/// <returns>Rendered HTML.</returns>
		string GenerateHtml(ILayoutArea formattedTextArea);

		/// <summary>
		/// Generates inner XHTML of formatted text.
		/// </summary>
		/// <param name="formattedTextArea">Rendered content</param>
		/// <returns>Rendered XHTML.</returns>
		/// <remarks>Note this method assumes content of formatted text is well-formed XML.</remarks>
		string GenerateInnerXhtml(ILayoutArea formattedTextArea);

		/// <summary>
		/// Gets the metafile representation of formatted text.
		/// </summary>
		/// <returns>Image stream.</returns>
		Stream GetMetafile();
	}
}
