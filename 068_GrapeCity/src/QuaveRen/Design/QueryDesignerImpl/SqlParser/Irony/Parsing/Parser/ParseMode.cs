/*
 * Parser input modes: a whole file, a line scan, or a command line.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser {
  enum ParseMode {
    File,
    VsLineScan,
    CommandLine
  }
}
