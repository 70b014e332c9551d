/*
 * Declares an IColor exposing settable L, C and H doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface ILchColor : IColor
  {
    double L { get; set; }

    double C { get; set; }

    double H { get; set; }

  }
}
