/*
 * List of snippet objects whose add and insert methods create a new object, place it in the list
 * and return it for the caller to fill in.
 */
using System.Collections.Generic;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetObjects : List<ICodeSnippetObject>, ICodeSnippetObjects
    {
        public virtual ICodeSnippetObject AddObject()
        {
            ICodeSnippetObject result = new CodeSnippetObject();
            this.Add(result);
            return result;
        }
        /// <summary>
        /// Index must be 0 to Count inclusive; otherwise List.Insert throws and the new object is
        /// dropped.
        /// </summary>
        public virtual ICodeSnippetObject InsertObject(int index)
        {
            ICodeSnippetObject result = new CodeSnippetObject();
            this.Insert(index, result);
            return result;
        }
        public CodeSnippetObjects()
        {}
    }
}
