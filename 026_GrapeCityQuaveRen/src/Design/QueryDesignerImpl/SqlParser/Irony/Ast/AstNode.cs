using System.Collections;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast
{
    /// <summary>Defines a Delegate which is used to construct AST nodes for a ParseTreeNode.</summary>
    /// <param name="context">Current context.</param>
    /// <param name="parseNode">The parse node for which AST node is created.</param>
    internal delegate void AstNodeCreator(AstContext context, ParseTreeNode parseNode);

    /// <summary>defines a delegate with no parameters that return nodes of arbitrary type.</summary>
    internal delegate object DefaultAstNodeCreator();

    /// <summary>
    /// Lets a browser walk AST nodes without knowing their concrete types.
    /// </summary>
    internal interface IBrowsableAstNode
    {
        int Position { get; }
        /// <summary>
        /// Non-generic IEnumerable, so children come back as object and need a cast.
        /// </summary>
        IEnumerable GetChildNodes();
    }

    /// <summary>IAstNodeInit implementors can initialize themselves.</summary>
    /// <remarks>Grammar designers can construct their own AST node classes which should
    /// implement their custom initialization logic in the Init method. 
    /// If Irony parser control finds the created AST node implementing this interface, it calls Init method
    /// for the node and passes the context and parser tree node it was created for. <br/>
    /// Note: DO NOT call AddChild method in the Init method. The parent class should take care of it.
    /// </remarks>
    internal interface IAstNodeInit
    {
        void Init(AstContext context, ParseTreeNode parseNode);
    }
}
