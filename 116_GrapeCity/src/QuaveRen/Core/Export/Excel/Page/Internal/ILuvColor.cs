/*
 * Declares an IColor exposing settable L, U and V doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface ILuvColor : IColor
  {
    double L { get; set; }

    double U { get; set; }

    double V { get; set; }

  }
}
