/*
 * An empty type used as the Effects slot of the color format sets.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class EffectsStyle
  {
  }
}
