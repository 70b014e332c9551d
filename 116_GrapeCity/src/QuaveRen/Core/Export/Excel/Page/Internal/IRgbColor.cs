/*
 * Declares an IColor with settable R, G and B doubles, the form IColor converts through.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal interface IRgbColor : IColor
  {
    double R { get; set; }

    double G { get; set; }

    double B { get; set; }

  }
}
