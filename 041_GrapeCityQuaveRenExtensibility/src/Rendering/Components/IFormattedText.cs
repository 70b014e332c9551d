using System.IO;

using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the FormattedText component.
    /// </summary>
    public interface IFormattedText
    {
        /// <summary>
        /// Generates the complete Html of the formatted text from schema.
        /// </summary>
        /// <returns>Html string.</returns>
        string GenerateHtml(ILayoutArea formattedTextArea);

        /// <summary>
        /// Generates the inner Xhtml of the formatted text from schema excluding the parent node.
        /// </summary>
        /// <returns>Xhtml string.</returns>
        string GenerateInnerXhtml(ILayoutArea formattedTextArea);

        /// <summary>
        /// Generates a metafile from the formatted text.
        /// </summary>
        Stream GetMetafile();
    }
}
