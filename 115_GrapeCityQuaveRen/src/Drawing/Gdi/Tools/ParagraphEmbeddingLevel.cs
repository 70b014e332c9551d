/*
 * Paragraph base direction, with -1 meaning the direction is not known.
 */
namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
  internal enum ParagraphEmbeddingLevel
  {
    Unknown = -1,
    LeftToRight = 0,
    RightToLeft = 1,
  }
}
