/*
 * Delegate called with an AST context and a parse tree node so that the AST node for that parse
 * node can be built.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast
{
    delegate void AstNodeCreator(AstContext context, ParseTreeNode parseNode);
}
