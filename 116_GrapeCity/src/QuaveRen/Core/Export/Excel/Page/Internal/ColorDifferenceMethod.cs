/*
 * Declares a delegate that maps two IColor values to a double score.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal delegate double ColorDifferenceMethod(IColor a, IColor b);
}
