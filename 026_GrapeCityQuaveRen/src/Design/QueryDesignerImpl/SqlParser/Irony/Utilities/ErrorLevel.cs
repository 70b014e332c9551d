/*
 * Three severities with implicit values Info 0, Warning 1 and Error 2, so a test for level >=
 * Warning also catches Error.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Utilities {
  internal enum ErrorLevel {
    Info,
    Warning,
    Error
  }
}
