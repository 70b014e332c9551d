/*
 * Declares an IColor exposing settable X, Y and Z doubles.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IXyzColor : IColor
  {
    double X { get; set; }

    double Y { get; set; }

    double Z { get; set; }

  }
}
