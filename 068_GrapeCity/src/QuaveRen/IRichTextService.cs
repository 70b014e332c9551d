using System.Drawing;

namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Convert service content.
  /// </summary>
  public interface IRichTextService
  {
    /// <summary>
    /// Convert the HTML content of RichText to RTF.
    /// </summary>
    /// <param name="htmlContent">HTML content.</param>
    /// <param name="widthInInches">Width in inches.</param>
    /// <returns>RTF content.</returns>
    string HtmlToRtf(string htmlContent, float widthInInches);

    /// <summary>
    /// Measure the RTF content.
    /// </summary>
    /// <param name="rtfContent">RTF content.</param>
    /// <param name="widthInInches">Width in inches.</param>
    /// <returns>Height measure in inches.</returns>
    float MeasureRtf(string rtfContent, float widthInInches);

    /// <summary>
    /// Render the RTF content to a bitmap.
    /// </summary>
    /// <param name="rtfContent">RTF content.</param>
    /// <param name="widthInInches">Width in inches.</param>
    /// <returns>Rendered bitmap.</returns>
    Image RenderBitmap(string rtfContent, float widthInInches);

    /// <summary>
    /// Render the RTF content to a metafile.
    /// </summary>
    /// <param name="rtfContent">RTF content.</param>
    /// <param name="widthInInches">Width in inches.</param>
    /// <returns>Rendered metafile ( <format langid="csharp">EMF</format> <format langid="vb">EMF</format>).</returns>
    Image RenderMetafile(string rtfContent, float widthInInches);
  }
}
