/*
 * Snippet object that inherits all state and behavior from CodeSnippetLiteral, adding nothing.
 */
using VelneNo.Common;
using VelneNo.Syntax.Serialization;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetObject : VelneNo.Syntax.CodeCompletion.CodeSnippetLiteral, ICodeSnippetObject
    {
        public CodeSnippetObject() : base()
        {}
    }
}
