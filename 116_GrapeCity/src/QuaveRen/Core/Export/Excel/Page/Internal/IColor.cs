/*
 * Declares a color that initializes from and converts to IRgbColor, converts to any IColor type
 * with a parameterless constructor, and compares through an IColorComparer.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IColor
  {
    void Initialize(IRgbColor color);

    IRgbColor ToRgb();

    T To<T>() where T : IColor, new();

    double Compare(IColor compareToValue, IColorComparer comparer);
  }
}
