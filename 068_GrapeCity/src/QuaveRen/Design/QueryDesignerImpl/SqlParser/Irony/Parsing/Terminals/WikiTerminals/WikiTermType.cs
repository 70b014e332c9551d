/*
 * Kinds of wiki markup terms: text, element, format, heading, list, block and table.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals.WikiTerminals {
  internal enum WikiTermType {
    Text,
    Element,
    Format,
    Heading,
    List,
    Block,
    Table
  }
}
