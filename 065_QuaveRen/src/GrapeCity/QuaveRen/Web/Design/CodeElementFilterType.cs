/*
 * Accepts a code element only when it is a class deriving from the type whose full name is given
 * at construction.
 */
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal class CodeElementFilterType : ICodeElementFilter
    {
        private readonly string _fullTypeName;

        public CodeElementFilterType(string fullTypeName)
        {
            _fullTypeName = fullTypeName;
        }

        public virtual bool MatchFilter(CodeElement codeElement)
        {
            // Rejects every other element kind first, so the CodeType cast below only ever sees
            // classes.
            if (codeElement.Kind != vsCMElement.vsCMElementClass)
                return false;            
            
            CodeType codeType = (CodeType) codeElement;
            return codeType.get_IsDerivedFrom(_fullTypeName);
        }
    }
}
