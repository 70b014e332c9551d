/*
 * Declares how an AST node is initialized from its context and its parse tree node.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast
{
    internal interface IAstNodeInit {
      void Init(AstContext context, ParseTreeNode parseNode);
    }
}
