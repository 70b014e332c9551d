/*
 * Declares an IColor exposing settable L, A and B doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IHunterLabColor : IColor
  {
    double L { get; set; }

    double A { get; set; }

    double B { get; set; }

  }
}
