/*
 * Message levels, ordered from Info at 0 to Error at 2.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Utilities {
  internal enum ErrorLevel {
    Info,
    Warning,
    Error
  }
}
