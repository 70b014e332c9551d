/*
 * Formatted text output: HTML or inner XHTML markup generated for a given layout area, and a
 * metafile exposed as a stream.
 */
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IFormattedText
    {
        string GenerateHtml(ILayoutArea formattedTextArea);

        string GenerateInnerXhtml(ILayoutArea formattedTextArea);

        Stream GetMetafile();
    }
}
