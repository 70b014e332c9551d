using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast
{
    //This delegate will be used for default node creation for non-terminal nodes without Ast types (not specified in AstNodeAttribute/ SetAstNodeType)
    delegate object DefaultAstNodeCreator();
}
