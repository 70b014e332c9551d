/*
 * Declares an IColor exposing settable H, S and B doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IHsbColor : IColor
  {
    double H { get; set; }

    double S { get; set; }

    double B { get; set; }

  }
}
