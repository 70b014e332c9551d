/*
 * Declares an IColor exposing settable H, S and V doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IHsvColor : IColor
  {
    double H { get; set; }

    double S { get; set; }

    double V { get; set; }

  }
}
