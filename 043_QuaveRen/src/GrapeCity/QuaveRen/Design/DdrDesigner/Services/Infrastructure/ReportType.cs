/*
 * Kinds of new report; only Fpl changes the default template chosen.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
  internal enum ReportType
  {
    Normal,
    Master,
    Fpl
  }
}
