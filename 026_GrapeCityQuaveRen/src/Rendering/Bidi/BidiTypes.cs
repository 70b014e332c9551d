/*
 * Small enums for bidirectional text: an override direction, a strong, weak or neutral character
 * category, and the bidi class of each character.
 */
namespace GrapeCity.QuaveRen.Rendering.Bidi
{
  public enum DirectionalOverrideStatus
  {
    Neutral,
    LeftToRight,
    RightToLeft
  }

  public enum UnicodeCharacterCategory
  {
    Strong,
    Weak,
    Neutral
  }

  /// <summary>
  /// Byte-backed, so each class value fits in one byte.
  /// </summary>
  public enum UnicodeClass : byte
  {
    LeftToRight,
    EmbedLtr,
    OverrideLtr,
    RightToLeft,
    ArabicLetter,
    EmbedRtl,
    OverrideRtl,
    Pop,
    EuropeanNumber,
    EuropeanSeparator,
    EuropeanTerminator,
    ArabicNumber,
    CommonSeparator,
    NonSpacingMark,
    BoundaryNeutral,
    ParagraphSeparator,
    SegmentSeparator,
    WhiteSpace,
    OtherNeutral
  }
}
