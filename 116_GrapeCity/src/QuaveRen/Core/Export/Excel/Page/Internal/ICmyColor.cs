/*
 * Declares an IColor exposing settable C, M and Y doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface ICmyColor : IColor
  {
    double C { get; set; }

    double M { get; set; }

    double Y { get; set; }

  }
}
