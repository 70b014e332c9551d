using System.Xml;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Provides access to the NodeTable properties and method in order to support embedded HTML tags in bound textboxes.
	/// </summary>
	public interface IFormattedText
	{
		/// <summary>
		/// Gets the NodeTable after parsing embedded HTML tags in the bound textbox's FormattedContent.
		/// </summary>
		XmlDocument ParsedHtml { get; }
	}
}
