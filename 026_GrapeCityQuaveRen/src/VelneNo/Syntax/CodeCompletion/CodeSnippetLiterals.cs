/*
 * List of snippet literals whose add and insert methods create a new literal, place it in the list
 * and return it for the caller to fill in.
 */
using System.Collections.Generic;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetLiterals : List<ICodeSnippetLiteral>, ICodeSnippetLiterals
    {
        public CodeSnippetLiterals()
        {}
        public virtual ICodeSnippetLiteral AddLiteral()
        {
            ICodeSnippetLiteral result = new CodeSnippetLiteral();
            this.Add(result);
            return result;
        }
        /// <summary>
        /// Index must be 0 to Count inclusive; otherwise List.Insert throws and the new literal is
        /// dropped.
        /// </summary>
        public virtual ICodeSnippetLiteral InsertLiteral(int index)
        {
            ICodeSnippetLiteral result = new CodeSnippetLiteral();
            this.Insert(index, result);
            return result;
        }
    }
}
