/*
 * Declares an IColor exposing settable C, M, Y and K doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface ICmykColor : IColor
  {
    double C { get; set; }

    double M { get; set; }

    double Y { get; set; }

    double K { get; set; }

  }
}
