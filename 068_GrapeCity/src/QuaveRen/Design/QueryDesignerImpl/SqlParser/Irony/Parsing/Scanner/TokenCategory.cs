/*
 * Token categories: content, outline, comment, directive or error, with Content as the zero
 * default.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner {
  internal enum TokenCategory {
    Content,
    Outline,
    Comment,
    Directive,
    Error
  }
}
