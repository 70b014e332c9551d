/*
 * Declares an IColor exposing settable Y1, X and Y2 doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IYxyColor : IColor
  {
    double Y1 { get; set; }

    double X { get; set; }

    double Y2 { get; set; }

  }
}
