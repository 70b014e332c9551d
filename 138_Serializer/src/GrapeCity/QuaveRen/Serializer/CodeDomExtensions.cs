/*
 * Adds lookup helpers over CodeDOM trees that return the first method or variable declaration with
 * a matching name, or null when none matches.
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
            {
                return null;
            }
            return codeTypeDeclaration.Members.OfType<CodeMemberMethod>().FirstOrDefault(x => x.Name == methodName);
        }

        public static CodeVariableDeclarationStatement FindVariableDeclaration(
            this CodeStatementCollection statementCollection, string varName)
        {
            // Searches top-level statements only, so a declaration nested inside a block is not
            // found. A null collection throws here, unlike FindMethod.
            return statementCollection.OfType<CodeVariableDeclarationStatement>().FirstOrDefault(x => x.Name == varName);
        }
    }
}
