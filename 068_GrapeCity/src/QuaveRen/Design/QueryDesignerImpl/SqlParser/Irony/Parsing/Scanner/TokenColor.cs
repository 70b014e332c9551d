/*
 * Color classes for tokens, such as keywords, comments, identifiers, strings and numbers, with
 * Text as the zero default.
 */
using System;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner {
  internal enum TokenColor {
    Text,
    Keyword,
    Comment,
    Identifier,
    String,
    Number
  }
}
