/*
 * Defines snippet objects, which add nothing to snippet literals, and a plain list of them whose
 * AddObject and InsertObject build a fresh object, place it at the end or at the given index, and
 * return it.
 */
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;

namespace VelneNo.Syntax.CodeCompletion
{
	internal class CodeSnippetObject : CodeSnippetLiteral, ICodeSnippetObject
	{
		public CodeSnippetObject()
			: base()
		{ }
	}

	internal class CodeSnippetObjects : System.Collections.Generic.List<ICodeSnippetObject>, ICodeSnippetObjects
	{
		public virtual ICodeSnippetObject AddObject()
		{
			ICodeSnippetObject item = new CodeSnippetObject();
			this.Add(item);
			return item;
		}
		public virtual ICodeSnippetObject InsertObject(int index)
		{
			ICodeSnippetObject item = new CodeSnippetObject();
			this.Insert(index, item);
			return item;
		}

	}
}
