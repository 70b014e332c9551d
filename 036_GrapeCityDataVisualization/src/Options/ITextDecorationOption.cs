/*
 * Text decoration flags; each is nullable, so it may be left null.
 */
namespace GrapeCity.DataVisualization.Options
{
  public interface ITextDecorationOption : IOption
  {
    bool? overline { get; set; }

    bool? lineThrough { get; set; }

    bool? underline { get; set; }
  }
}
