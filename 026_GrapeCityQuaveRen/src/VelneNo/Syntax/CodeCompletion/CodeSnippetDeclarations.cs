/*
 * List of snippet declarations whose add and insert methods create an empty declaration, place it
 * in the list and return it for the caller to fill in.
 */
using System.Collections.Generic;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetDeclarations : List<ICodeSnippetDeclaration>, ICodeSnippetDeclarations
    {
        public CodeSnippetDeclarations()
        {}
        public virtual ICodeSnippetDeclaration AddDeclaration()
        {
            ICodeSnippetDeclaration result = new CodeSnippetDeclaration();
            this.Add(result);
            return result;
        }
        /// <summary>
        /// Index follows List.Insert rules, 0 to Count inclusive; outside that it throws and
        /// nothing is added.
        /// </summary>
        public virtual ICodeSnippetDeclaration InsertDeclaration(int index)
        {
            ICodeSnippetDeclaration result = new CodeSnippetDeclaration();
            this.Insert(index, result);
            return result;
        }
    }
}
