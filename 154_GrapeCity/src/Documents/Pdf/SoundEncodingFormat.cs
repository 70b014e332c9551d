using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Represents a sound encoding format.
  /// </summary>
  static class SoundEncodingFormat
  {
    /// <summary>
    /// Gets the name of unspecified, implementation-dependent encoding.
    /// </summary>
    public static readonly PdfName Raw = PdfName.Std.Raw;

    /// <summary>
    /// Gets the name of twos-complement, linear, signed encoding.
    /// </summary>
    public static readonly PdfName Signed = PdfName.Std.Signed;

    /// <summary>
    /// Gets the name of u-law encoding.
    /// </summary>
    /// <remarks>
    /// The u-Law encoding is the default encoding specified in CCITT recommendation
    /// G.711, Pulse Code Modulation (PCM) of Voice Frequencies.
    /// </remarks>
    public static readonly PdfName muLaw = PdfName.Std.muLaw;

    /// <summary>
    /// Gets the name of A-law encoding.
    /// </summary>
    /// <remarks>
    /// The A-Law encoding is the default encoding specified in CCITT recommendation
    /// G.711, Pulse Code Modulation (PCM) of Voice Frequencies.
    /// </remarks>
    public static readonly PdfName ALaw = PdfName.Std.ALaw;
  }
}
