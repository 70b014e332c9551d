/*
 * Declares a comparer scoring two colors, with ColorDifferenceMethod's signature.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IColorComparer
  {
    double Compare(IColor a, IColor b);
  }
}
