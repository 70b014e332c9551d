/*
 * CodeDom lookup helpers that return the first member or statement whose Name equals the given
 * one, compared ordinally and case-sensitively, or null when none matches.
 */
using System.CodeDom;
using System.Linq;

namespace GrapeCity.QuaveRen.Serializer
{
	internal static class CodeDomExtensions
	{
		public static CodeMemberMethod FindMethod(this CodeTypeDeclaration codeTypeDeclaration, string methodName)
		{
			if (codeTypeDeclaration == null)
				return null;
			// Only CodeMemberMethod members are considered; among overloads, the first in member
			// order is returned.
			return codeTypeDeclaration.Members.OfType<CodeMemberMethod>().FirstOrDefault(x => x.Name == methodName);
		}

		public static CodeVariableDeclarationStatement FindVariableDeclaration(this CodeStatementCollection statementCollection, string varName)
		{
			return statementCollection.OfType<CodeVariableDeclarationStatement>().FirstOrDefault(x => x.Name == varName);
		}
	}
}
