using System.Xml.Serialization;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Common;

namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents serialization info for the <see cref="CodeSnippetObject"/> class.
	/// </summary>
	internal class XmlCodeSnippetObjectInfo : XmlCodeSnippetLiteralInfo
	{
		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetObjectInfo()
		{
		}
		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetObjectInfo(ICodeSnippetObject owner):base((ICodeSnippetLiteral)owner)
		{
		}
		
		#endregion
	}
}
