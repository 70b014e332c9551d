/*
 * List of snippet imports whose add and insert methods create an empty import, place it in the
 * list and return it for the caller to set up.
 */
using System.Collections.Generic;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetImports : List<ICodeSnippetImport>, ICodeSnippetImports
    {
        public CodeSnippetImports()
        {}
        public virtual ICodeSnippetImport AddImport()
        {
            ICodeSnippetImport result = new CodeSnippetImport();
            this.Add(result);
            return result;
        }
        /// <summary>
        /// Index must be 0 to Count inclusive; otherwise List.Insert throws and the new import is
        /// dropped.
        /// </summary>
        public virtual ICodeSnippetImport InsertImport(int index)
        {
            ICodeSnippetImport result = new CodeSnippetImport();
            this.Insert(index, result);
            return result;
        }
    }
}
