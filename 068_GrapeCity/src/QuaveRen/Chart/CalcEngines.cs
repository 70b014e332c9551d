/*
 * Custom is zero, so default(CalcEngines) selects Custom.
 */
namespace GrapeCity.QuaveRen.Chart
{
  internal enum CalcEngines
  {
#pragma warning disable 1591
    Custom = 0,
    VB = 1,
#pragma warning restore 1591
  }
}
