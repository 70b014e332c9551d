/*
 * Defines the delegate shape for a matching routine that reads a Token from an ISourceStream for a
 * Terminal, given the current ParsingContext.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Compiler;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals
{
    internal delegate GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner.Token MatchHandler(
    Terminal terminal, ParsingContext context, ISourceStream source);
}
