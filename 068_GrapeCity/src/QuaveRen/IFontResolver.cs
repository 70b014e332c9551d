namespace GrapeCity.QuaveRen
{
  using Documents.Text;

  /// <summary>
  /// Provides a service to find fonts given the font name and style.
  /// </summary>
  public interface IFontResolver
  {
    /// <summary>
    /// Provides a <see cref="FontCollection" /> that has a font with specified family name and
    /// with specified bold and italic style.
    /// </summary>
    /// <param name="familyName">The font family name.</param>
    /// <param name="isBold">true for bold font; false otherwise.</param>
    /// <param name="isItalic">true for italic font; false otherwise.</param>
    /// <returns>A <see cref="FontCollection" />.</returns>
    FontCollection GetFonts(string familyName, bool isBold, bool isItalic);
  }
}
