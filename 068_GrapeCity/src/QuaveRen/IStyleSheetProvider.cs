namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Provide CSS style sheet data.
  /// </summary>
  public interface IStyleSheetProvider
  {
    /// <summary>
    /// Style sheet data.
    /// </summary>
    MivoVia.StyleSheet StyleSheet { get; }
  }
}
