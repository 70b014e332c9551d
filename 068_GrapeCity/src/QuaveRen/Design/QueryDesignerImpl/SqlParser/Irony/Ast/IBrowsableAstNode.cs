using System.Collections;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast
{
    /// <summary>
    /// The non-generic IEnumerable lets child nodes of mixed types be returned together.
    /// </summary>
    internal interface IBrowsableAstNode
    {
        //Position of node in source - may be used in determining serving semantics (ex: location in hierarchy), error display, etc.
        int Position { get; }

        //method to return child nodes of this node to view them in AST tree
        IEnumerable GetChildNodes();
    }
}
