/*
 * List of snippet references whose add and insert methods create an empty reference, place it in
 * the list and return it for the caller to set up.
 */
using System.Collections.Generic;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetReferences : List<ICodeSnippetReference>, ICodeSnippetReferences
    {
        public CodeSnippetReferences()
        {}
        public virtual ICodeSnippetReference AddReference()
        {
            ICodeSnippetReference result = new CodeSnippetReference();
            this.Add(result);
            return result;
        }
        /// <summary>
        /// Index must be 0 to Count inclusive; otherwise List.Insert throws and the new reference
        /// is dropped.
        /// </summary>
        public virtual ICodeSnippetReference InsertReference(int index)
        {
            ICodeSnippetReference result = new CodeSnippetReference();
            this.Insert(index, result);
            return result;
        }
    }
}
