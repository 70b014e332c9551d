/*
 * Declares an IColor exposing settable H, S and L doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IHslColor : IColor
  {
    double H { get; set; }

    double S { get; set; }

    double L { get; set; }

  }
}
